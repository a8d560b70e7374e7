/*
 * Holds one player's draw pile as a list of card data, turns drawn entries into Card objects
 * placed in the hand, and counts how many of its cards reach the board to enforce invocation
 * limits. Initialize must run after Awake has found the hand, count text and spawn point; it
 * copies, trims and orders the list. DrawCard and SpawnSpecificCard both subscribe to each new
 * card's location changes, and OnCardLocationChanged feeds the counters that CanInvokeCard and
 * BeginTurn read.
 */
using SynoNix;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Deck : MonoBehaviour
{
    public PLAYER_TYPE Owner { get; private set; }
    /// <summary>
    /// A deck that has not been initialized reports zero cards because the table is still null.
    /// </summary>
    public int CardCount { get { return CardDataTable != null ? CardDataTable.Count : 0; } }
    public bool IsEmpty { get { return CardCount == 0; } }

    public bool CanInvokeCard
    {
        get
        {
            // A limit of -1 switches that check off; the checks use equality, so with
            // MaxInvocationPerTurn 2 the second card moved to the board this turn makes this
            // false.
            if (Options.MaxInvocationPerTurn > -1 && InvokedCardsThisTurn == Options.MaxInvocationPerTurn)
            {
                return false;
            }

            if (Options.MaxInvocationTotal > -1 && InvokedCardsTotal == Options.MaxInvocationTotal)
            {
                return false;
            }

            return true;
        }
    }

    public int RemainingInvocationThisTurn
    {
        get
        {
            return Options.MaxInvocationPerTurn != -1 ? Options.MaxInvocationPerTurn - InvokedCardsThisTurn : 0;
        }
    }

    public int RemainingInvocationTotal
    {
        get
        {
            return Options.MaxInvocationTotal != -1 ? Options.MaxInvocationTotal - InvokedCardsTotal : 0;
        }
    }

    public bool CanDrawCard { get { return !IsEmpty && !Hand.IsFull; } }

    public int InvokedCardsThisTurn { get; private set; }
    public int InvokedCardsTotal { get; private set; }

    public Hand Hand { get; private set; }
    public CARD_LOCATION Location { get; private set; }

    public DeckCardAnimationController AnimationController { get; private set; }

    protected List<CardData> CardDataTable { get; private set; }
    protected DeckOptions Options { get; private set; }

    // Local
    private TextMeshPro cardCountText;
    private Transform newCardTransform;

    void Awake()
    {
        Hand = GetComponent<Hand>();
        if (Hand == null)
        {
            throw new System.InvalidOperationException("Deck must have a Hand component");
        }

        cardCountText = GetComponentInChildren<TextMeshPro>();
        if (cardCountText == null)
        {
            throw new System.InvalidOperationException("Deck must have a text mesh pro child");
        }

        // The spawn point and the animation controller are looked up on siblings under the deck's
        // parent, not under the deck itself.
        newCardTransform = transform.parent.Find("NewCardTransform");
        if (newCardTransform == null)
        {
            throw new System.InvalidOperationException("Deck parent must have a NewCardTransform child");
        }

        AnimationController = transform.parent.Find("CardAnimation").GetComponentInChildren<DeckCardAnimationController>();
    }

    public void Initialize(PLAYER_TYPE owner, CARD_LOCATION card_location, DeckCardsData deck_data, DeckOptions deck_options)
    {
        Owner = owner;
        Options = deck_options;
        Location = card_location;

        if(deck_data == null)
        {
            CardDataTable = new List<CardData>();
        }
        else
        {
            // A new list is built, so drawing removes entries from this copy and not from the list
            // held by deck_data.
            CardDataTable = new List<CardData>(deck_data.Cards);

            CheckDeck();

            // Trimming happens before shuffling, so the cards kept are the first MaxCardCount
            // entries listed in deck_data.
            ResizeDeck();

            if (Options.Shuffle)
            {
                Shuffle();
            }
            else if (CheatManager.Instance.ReverseOpponentDeck && Owner == PLAYER_TYPE.AI || Owner == PLAYER_TYPE.User)
            {
                // Cards are drawn from the end of the list, so reversing puts the first listed
                // card on top.
                CardDataTable.Reverse();
            }
            cardCountText.text = CardCount.ToString();
        }
    }

    public void BeginTurn()
    {
        // Resets the per-turn count unless the total limit has been reached, in which case the
        // per-turn count is set to the per-turn limit.
        InvokedCardsThisTurn = InvokedCardsTotal != Options.MaxInvocationTotal ? 0 : Options.MaxInvocationPerTurn;
    }

    public Card DrawCard()
    {
        if (CardCount == 0 || Hand.IsFull)
        {
            return null;
        }

        // The last entry is the top of the deck; removing from the end leaves the other entries in
        // place.
        CardData card_data = CardDataTable.LastOrDefault();
        CardDataTable.RemoveAt(CardDataTable.Count - 1);

        Card card = CreateCard(card_data, Hand.HandCardLocation, Owner, newCardTransform.position, newCardTransform.rotation);
        // This subscription is what makes a drawn card count against the invocation limits once it
        // moves to the board.
        card.OnLocationChanged += OnCardLocationChanged;

        cardCountText.text = CardCount.ToString();
        TextureGenerator.Get.GenerateCardTexturesDeferred(card);

        // Disabling the deck's game object to hide
        // its model. The count text will still be updated.
        if (CardCount == 0)
        {
            BattleManager.Get.DisableDeckGO(Owner);
        }

        return card;
    }

    public Card SpawnSpecificCard(string specific_card_name)
    {
        if (Hand.IsFull)
        {
            return null;
        }

        // Loaded by name from Resources instead of taken from the table, so the deck count and its
        // text stay unchanged.
        var card_data = Resources.Load<CardData>(CardData.GetCardResourceName(specific_card_name));
        var card = CreateCard(card_data, Hand.HandCardLocation, Owner, newCardTransform.position, newCardTransform.rotation);
        card.OnLocationChanged += OnCardLocationChanged;
        TextureGenerator.Get.GenerateCardTexturesDeferred(card);
        return card;
    }

    public void Shuffle()
    {
        // Fisher–Yates shuffle: Random.Range with int arguments excludes its upper bound, so each
        // position i swaps with a random index from i to the last, itself included.
        for (int i = 0; i < CardDataTable.Count; i++)
        {
            var tmp = CardDataTable[i];
            int r = UnityEngine.Random.Range(i, CardDataTable.Count);
            CardDataTable[i] = CardDataTable[r];
            CardDataTable[r] = tmp;
        }

    }

    public bool HasInvokableCard()
    {
        if (!Hand.IsEmpty)
        {
            foreach (var card in Hand.Cards)
            {
                string reason = string.Empty;
                // True as soon as any card in the hand passes its own check; the reason text is
                // not used.
                if (card.CanBeInvoked(ref reason))
                    return true;
            }
        }
        return false;
    }

    public static Card CreateCard(CardData card_data, CARD_LOCATION card_location, PLAYER_TYPE card_player_type, Vector3 position, Quaternion rotation)
    {
        // Places and assigns the card but adds no location handler, unlike DrawCard and
        // SpawnSpecificCard.
        Card card = card_data.InstantiateCard(1);
        card.Owner = card_player_type;
        card.Location = card_location;
        card.transform.position = position;
        card.transform.rotation = rotation;

        return card;
    }

    protected void ResizeDeck()
    {
        if (CardDataTable.Count > Options.MaxCardCount)
        {
            // Example: with MaxCardCount 3 and five entries, indices 3 and 4 are removed.
            CardDataTable.RemoveRange(Options.MaxCardCount, CardDataTable.Count - Options.MaxCardCount);
        }
    }

    /// <summary>
    /// Fires for every card this deck created, so both counters grow each time one of them moves to
    /// Board.
    /// </summary>
    void OnCardLocationChanged(Card card, CARD_LOCATION location)
    {
        if (location == CARD_LOCATION.Board)
        {
            ++InvokedCardsThisTurn;
            ++InvokedCardsTotal;
        }
    }

    void CheckDeck()
    {
    }
}
