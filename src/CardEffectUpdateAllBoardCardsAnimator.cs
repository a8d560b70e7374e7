/*
 * Runs as a card effect that passes the animator of each selected board slot to a subclass-defined
 * update. The fields choose the slots: the parent card owner's slots, optionally skipping the slot
 * that holds the parent card, and the opposing side's slots. The routine does all its work in one
 * pass and yields no steps.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using System.Linq;


public abstract class CardEffectUpdateAllBoardCardsAnimator : CardEffect
{
    #region Public Fields

    public bool OpponentBoardCards;
    public bool ParentCardBoardCards = true;
    public bool SkipParentCardSlot = true;

    #endregion

    #region Protected Methods

    protected override sealed IEnumerable<SynoNix.Routine> EffectRoutineInternal()
    {
        if (ParentCardBoardCards)
        {
            // When SkipParentCardSlot is false the filter passes every slot; when it is true, only
            // the slot whose attached card is the parent card is dropped.
            UpdateBoardCardSlotAnimators(Board.Get.GetBoardCards(ParentCard.Owner).Slots.Where(slot => !SkipParentCardSlot || slot.AttachedCard != ParentCard));
        }

        if (OpponentBoardCards)
        {
            UpdateBoardCardSlotAnimators(Board.Get.GetOtherBoardCards(ParentCard.Owner).Slots);
        }
        yield break;
    }

    #endregion

    #region Private Methods

    private void UpdateBoardCardSlotAnimators(IEnumerable<BoardCardSlot> board_card_slots)
    {
        foreach(BoardCardSlot slot in board_card_slots)
        {
            UpdateAnimator(slot.CardAnimator);
        }
    }

    #endregion

    #region Abstract Methods

    protected abstract void UpdateAnimator(Animator animator);

    #endregion
}
