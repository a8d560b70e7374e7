/*
 * Fires the named trigger on each slot animator the base flags enable.
 */
using UnityEngine;

public class CardEffectSetAnimatorTrigger : CardEffectAnimator
{
    public string Trigger;

    protected override void UseAnimator(Animator animator)
    {
        animator.SetTrigger(this.Trigger);
    }
}
