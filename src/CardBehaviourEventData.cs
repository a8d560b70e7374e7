/*
 * Marks event behaviours and works out which free slots, minion cards and heroes an event
 * behaviour on a board card can reach. ComputeEventBehaviorTargetTable clears both tables and the
 * hero flags, then uses TargetKind to fill either the slot table or the card table. It searches
 * the owner and opposite boards according to TargetMode, taken relative to the current card's
 * BoardCardIndex, and according to TargetBoardSide. Random mode then narrows the result to one
 * choice. The caller reads the results from the public lists and flags after the call, and the
 * next call overwrites them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// IsEventOfTypeInstant reads Data, so Data must be set before that property is queried.
/// </summary>
public abstract class CardBehaviourEventData<_DATA_TYPE_> : CardBehaviourData<_DATA_TYPE_> where _DATA_TYPE_ : BehaviourEventData
{
    public override bool IsEventBehaviour
    {
        get
        {
            return true;
        }
    }

    public override bool IsEventOfTypeInstant
    {
        get
        {
            return Data.Event == CardEventBehaviourType.Instant;
        }
    }
}

/// <summary>
/// A single instance can be reused for many computations, because every compute call clears the
/// previous results first.
/// </summary>
public class CardBehaviorPotentialTargetData
{
    /// <summary>
    /// Only the card-table path sets these flags; the slot path leaves both false.
    /// </summary>
    public bool ItMustTargetOwnerHero;
    public bool ItMustTargetOppositeHero;

    public List<Card> TargetCardTable = new List<Card>();
    public List<BoardCardSlot> TargetSlotTable = new List<BoardCardSlot>();

    /// <summary>
    /// The EmptySlot kind fills TargetSlotTable and any other kind fills TargetCardTable plus the
    /// hero flags, so at most one table is non-empty after a call.
    /// </summary>
    public void ComputeEventBehaviorTargetTable(BoardCards owner_board_cards, BoardCards opposite_board_cards, BehaviourEventData behavior_data, BoardCard current_card)
    {
        TargetSlotTable.Clear();
        TargetCardTable.Clear();

        SetHerosMustNotBeUsed();

        if (behavior_data.TargetKind == CARD_TARGET_KIND.EmptySlot)
        {
            GetPotentialTargetSlotTable(owner_board_cards, opposite_board_cards, behavior_data, current_card);
        }
        else
        {
            GetPotentialTargetCardTable(owner_board_cards, opposite_board_cards, behavior_data, current_card);
        }
    }

    private void SetHerosMustNotBeUsed()
    {
        ItMustTargetOppositeHero = false;
        ItMustTargetOwnerHero = false;
    }

    /// <summary>
    /// Front checks the opposite slot at the card's own index. Adjacent checks the owner's slots at
    /// index minus one and plus one, and AdjacentToFront checks the opposite slots at those same
    /// two indices. Any other mode scans whole sides according to TargetBoardSide, opposite side
    /// first. For example, a card at index 2 in Adjacent mode checks owner slots 1 and 3.
    /// </summary>
    private void GetPotentialTargetSlotTable(BoardCards owner_board_cards, BoardCards opposite_board_cards, BehaviourEventData behavior_data, BoardCard current_card)
    {
        if (behavior_data.TargetMode == CARD_TARGET_MODE.Front)
        {
            BoardCardSlot card_slot = opposite_board_cards.GetSlotAtIndex(current_card.BoardCardIndex);
            AddSlotToTargetTableIfPossible(card_slot);
        }
        else if (behavior_data.TargetMode == CARD_TARGET_MODE.Adjacent)
        {
            // At the edge of the board this asks for a neighbouring index that may not exist. The
            // null check in AddSlotToTargetTableIfPossible drops a slot that comes back null.
            BoardCardSlot card_slot = owner_board_cards.GetSlotAtIndex(current_card.BoardCardIndex - 1);
            AddSlotToTargetTableIfPossible(card_slot);

            card_slot = owner_board_cards.GetSlotAtIndex(current_card.BoardCardIndex + 1);
            AddSlotToTargetTableIfPossible(card_slot);
        }
        else if (behavior_data.TargetMode == CARD_TARGET_MODE.AdjacentToFront)
        {
            BoardCardSlot card_slot = opposite_board_cards.GetSlotAtIndex(current_card.BoardCardIndex - 1);
            AddSlotToTargetTableIfPossible(card_slot);

            card_slot = opposite_board_cards.GetSlotAtIndex(current_card.BoardCardIndex + 1);
            AddSlotToTargetTableIfPossible(card_slot);
        }
        else
        {
            if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Opposite)
            {
                foreach (BoardCardSlot card_slot in opposite_board_cards.Slots)
                {
                    AddSlotToTargetTableIfPossible(card_slot);
                }
            }

            if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Owner)
            {
                foreach (BoardCardSlot card_slot in owner_board_cards.Slots)
                {
                    AddSlotToTargetTableIfPossible(card_slot);
                }
            }
        }

        // Random mode reaches this point through the side-scan branch and keeps one slot from the
        // scan. Unity's integer Range excludes its upper bound, so with 3 slots target_id is 0, 1
        // or 2. The Count check skips an empty table.
        if (behavior_data.TargetMode == CARD_TARGET_MODE.Random && TargetSlotTable.Count > 0)
        {
            int target_id = UnityEngine.Random.Range(0, TargetSlotTable.Count);
            BoardCardSlot kept_slot = TargetSlotTable[target_id];

            TargetSlotTable.Clear();
            TargetSlotTable.Add(kept_slot);
        }
    }

    /// <summary>
    /// A slot qualifies only if it exists, is free and is not locked.
    /// </summary>
    private void AddSlotToTargetTableIfPossible(BoardCardSlot slot_to_add)
    {
        if (slot_to_add != null && slot_to_add.IsFree && !slot_to_add.IsLocked)
        {
            TargetSlotTable.Add(slot_to_add);
        }
    }

    /// <summary>
    /// The Hero kind skips the card search entirely and only sets the hero flags below.
    /// </summary>
    private void GetPotentialTargetCardTable(BoardCards owner_board_cards, BoardCards opposite_board_cards, BehaviourEventData behavior_data, BoardCard current_card)
    {
        if (behavior_data.TargetKind != CARD_TARGET_KIND.Hero)
        {
            if (behavior_data.TargetMode == CARD_TARGET_MODE.Front)
            {
                Card card = opposite_board_cards.GetCardAtIndex(current_card.BoardCardIndex);

                if (card != null && CardMeetsRequirements(card, behavior_data.TargetType))
                {
                    TargetCardTable.Add(card);
                }
            }
            else if (behavior_data.TargetMode == CARD_TARGET_MODE.Adjacent)
            {
                // The owner side is tried first. Because of the else-if, only one side's
                // neighbours are ever added, even when ValidateSide would accept both.
                if (behavior_data.TargetBoardSide.ValidateSide(CARD_TARGET_BOARD_SIDE.Owner))
                {
                    foreach (Card card in owner_board_cards.GetNeighbourCards(current_card))
                    {
                        if (CardMeetsRequirements(card, behavior_data.TargetType))
                        {
                            TargetCardTable.Add(card);
                        }
                    }
                }
                else if (behavior_data.TargetBoardSide.ValidateSide(CARD_TARGET_BOARD_SIDE.Opposite))
                {
                    foreach (Card card in opposite_board_cards.GetNeighbourCards(current_card))
                    {
                        if (CardMeetsRequirements(card, behavior_data.TargetType))
                        {
                            TargetCardTable.Add(card);
                        }
                    }
                }
            }
            else if (behavior_data.TargetMode == CARD_TARGET_MODE.AdjacentToFront)
            {
                // This is the card facing the current one, and its neighbours on the opposite
                // board are the candidates.
                BoardCard front_card = opposite_board_cards.GetCardAtIndex(current_card.BoardCardIndex);

                foreach (Card card in opposite_board_cards.GetNeighbourCards(front_card, 1, current_card.BoardCardIndex))
                {
                    if (CardMeetsRequirements(card, behavior_data.TargetType))
                    {
                        TargetCardTable.Add(card);
                    }
                }
            }
            else
            {
                // Opposite cards are added before owner cards. That fixes their order in the
                // table, and so which card a given index picks in Random mode.
                if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Opposite)
                {
                    foreach (Card card in opposite_board_cards.Cards)
                    {
                        if (CardMeetsRequirements(card, behavior_data.TargetType))
                        {
                            TargetCardTable.Add(card);
                        }
                    }
                }

                if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Owner)
                {
                    foreach (Card card in owner_board_cards.Cards)
                    {
                        if (CardMeetsRequirements(card, behavior_data.TargetType))
                        {
                            TargetCardTable.Add(card);
                        }
                    }
                }
            }

            // Removing the caster here, before the random pick, means it can never be chosen.
            // Remove takes out the first match only and does nothing if the card is absent.
            if (behavior_data.TargetKind == CARD_TARGET_KIND.CharactersExceptMe || behavior_data.TargetKind == CARD_TARGET_KIND.MinionsExceptMe)
            {
                TargetCardTable.Remove(current_card);
            }
        }

        // The flags are cleared again so that the hero choice depends only on this behaviour's
        // kind and side.
        SetHerosMustNotBeUsed();
        // Heroes can be targets only for the Hero, Characters and CharactersExceptMe kinds;
        // minion-only kinds never set the flags.
        if (behavior_data.TargetKind == CARD_TARGET_KIND.Hero || behavior_data.TargetKind == CARD_TARGET_KIND.Characters || behavior_data.TargetKind == CARD_TARGET_KIND.CharactersExceptMe)
        {
            if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Opposite)
            {
                ItMustTargetOppositeHero = true;
            }

            if (behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.All || behavior_data.TargetBoardSide == CARD_TARGET_BOARD_SIDE.Owner)
            {
                ItMustTargetOwnerHero = true;
            }
        }

        if (behavior_data.TargetMode == CARD_TARGET_MODE.Random)
        {
            // Each flagged hero adds one value to the range after the cards. For example, 2 cards
            // with both heroes flagged gives Range(0, 4): 0 or 1 keeps that card and drops the
            // heroes, while 2 or 3 drops all cards and then flips between the two heroes. With no
            // cards and no heroes, Range(0, 0) yields 0, which takes the else branch and leaves
            // nothing chosen.
            int target_id = UnityEngine.Random.Range(0, TargetCardTable.Count + (ItMustTargetOppositeHero ? 1 : 0) + (ItMustTargetOwnerHero ? 1 : 0));

            if (target_id < TargetCardTable.Count)
            {
                Card target_card = TargetCardTable[target_id];

                SetHerosMustNotBeUsed();
                TargetCardTable.Clear();

                TargetCardTable.Add(target_card);
            }
            else
            {
                TargetCardTable.Clear();

                // When only one hero is flagged, that flag simply stays set.
                if (ItMustTargetOppositeHero && ItMustTargetOwnerHero)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        ItMustTargetOppositeHero = true;
                        ItMustTargetOwnerHero = false;
                    }
                    else
                    {
                        ItMustTargetOppositeHero = false;
                        ItMustTargetOwnerHero = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only minions qualify, and NONE accepts any minion. Otherwise the card's Sex and the target
    /// type must have the same integer value, since subtracting 1 from both sides cancels out.
    /// </summary>
    private bool CardMeetsRequirements(Card card_to_check, CARD_TARGET_TYPE target_type)
    {
        if (card_to_check.Type != CARD_TYPE.Minion)
        {
            return false;
        }

        if (target_type == CARD_TARGET_TYPE.NONE)
        {
            return true;
        }

        return (int)card_to_check.CardData.Sex - 1 == (int)target_type - 1;
    }
}
