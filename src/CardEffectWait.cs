/*
 * Card effect whose routine only pauses the effect sequence for WaitTime by yielding one wait
 * routine.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardEffectWait : CardEffect
{
    #region Public Fields

    public float WaitTime;

    #endregion
    #region Protected Methods

    protected override IEnumerable<SynoNix.Routine> EffectRoutineInternal()
    {
        yield return new WaitRoutine(WaitTime);
    }

    #endregion
}
