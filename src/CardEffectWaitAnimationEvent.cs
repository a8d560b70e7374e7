/*
 * Card effect that holds its sequence until the parent card raises the configured card effect
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardEffectWaitAnimationEvent : CardEffect
{
    #region Protected Methods

    public CardEffectEvent Event;

    protected override IEnumerable<SynoNix.Routine> EffectRoutineInternal()
    {
        yield return new WaitCardEffectEventRoutine(ParentCard, Event);
    }

    #endregion
}
