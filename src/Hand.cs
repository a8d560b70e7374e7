/*
 * Keeps the ordered list of cards one player holds and reacts to their moves. Initialize must run
 * before AddCard, because the full check reads Options.MaxCardsCount. AddCard and ReplaceCard
 * subscribe the hand to each card's OnLocationChanged event and RemoveCard unsubscribes it, so a
 * card that reaches the board drops itself from the hand. Playable highlighting is switched per
 * card through its ActiveCardMesh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[ExecuteInEditMode]
public class Hand : MonoBehaviour
{ 
    /// <summary>
    // Constructors.
    /// </summary>
    #region Constructors

    public Hand() { }

    #endregion

    /// <summary>
    // Public properties.
    /// </summary>
    #region Public properties

    public int CardsInHand { get { return CardTable.Count; } }
    /// <summary>
    /// Uses equality, so the hand counts as full only at exactly MaxCardsCount; AddCard keeps the
    /// count from going past it.
    /// </summary>
    public bool IsFull { get { return CardsInHand == Options.MaxCardsCount; } }
    public bool IsEmpty { get { return CardsInHand == 0; } }
    /// <summary>
    /// The getter returns true whatever value is assigned.
    /// </summary>
    public bool IsVisible { get { return true; } set { } }
    public IEnumerable<Card> Cards { get { return CardTable; } }

    public CARD_LOCATION HandCardLocation { get; private set; }
    public PLAYER_TYPE Owner { get; private set; }
    public HandOptions Options { get; private set; }
    public HandOptions OpponentOptions { get; private set; }
    public Deck ParentDeck { get; private set; }
    public HandSpline HandSpline { get; private set; }

    #endregion

    /// <summary>
    // Private variables.
    /// </summary>
    #region Private variables

    private List<Card> CardTable = new List<Card>();

    #endregion

    /// <summary>
    // Methods implementing/extending Unity behaviors.
    /// </summary>
    #region Unity scripting

    public void Awake() 
    {
        ParentDeck = GetComponent<Deck>();
    }

    #endregion

    /// <summary>
    // Public methods.
    /// </summary>
    #region Public methods

    public void Initialize(PLAYER_TYPE player_type, CARD_LOCATION card_location, HandOptions options,
                           HandSpline hand_spline)
    {
        Owner = player_type;
        HandCardLocation = card_location;

        Options = options;
        IsVisible = Options.IsVisible;

        HandSpline = hand_spline;
    }

    public Card GetCardAtPosition(int position)
    {
        // Out-of-range positions, including any position on an empty hand, return null instead of
        // throwing.
        if (position < 0 || position >= CardTable.Count) { return null; }

        return CardTable[position];
    }

    public void AddCard(Card card) 
    { 
        if (IsFull) { throw new InvalidOperationException("Can't add a card. The hand is full. "); }

        CardTable.Add(card);

        card.OnLocationChanged += this.OnCardLocationChanged;
    }

    public void RemoveCard(Card card)
    {
        if (card == null) { return; }

        // Removing a card the hand does not hold leaves the list unchanged but still detaches the
        // handler.
        CardTable.Remove(card);
        card.OnLocationChanged -= this.OnCardLocationChanged;
    }

    public bool ReplaceCard(Card card_to_replace, Card card_to_add) 
    { 
        if (card_to_replace == null || card_to_add == null) { return false; }

        // If card_to_replace is not held, IndexOf returns -1 and the Insert below throws, so
        // callers must pass a card that is in the hand.
        int position = CardTable.IndexOf(card_to_replace);

        // The new card takes the old card's pose and parent before the swap, so it appears where
        // the old card was.
        card_to_add.transform.SetPositionAndRotation(card_to_replace.transform.position, card_to_replace.transform.rotation);
        card_to_add.transform.SetParent(card_to_replace.transform.parent);

        RemoveCard(card_to_replace);
        CardTable.Insert(position, card_to_add);

        card_to_add.OnLocationChanged += this.OnCardLocationChanged;

        return true; 
    }

    public void ClearCards() {  }

    public void UpdatePlayableEffects() 
    {
        // One helper text buffer is passed by ref to every card's CanBeInvoked check.
        string helper_text = String.Empty;

        foreach (Card card in CardTable)
        {
            card.ActiveCardMesh.TogglePlayableEffect(card.CanBeInvoked(ref helper_text));
        }        
    }

    public void DisablePlayableEffects() 
    {
        foreach (Card card in CardTable)
        {
            card.ActiveCardMesh.TogglePlayableEffect(false);
        } 
    }

    #endregion

    /// <summary>
    // Internal methods.
    /// </summary>
    #region Internal methods

    private void OnCardLocationChanged(Card card, CARD_LOCATION location)
    {
        // Only a move to the board removes the card; any other location keeps it in the hand.
        if (location == CARD_LOCATION.Board)
        {
            RemoveCard(card);
        }
    }

    #endregion
}
