/*
 * Sets the named bool parameter to Value on each slot animator the base flags enable.
 */
using UnityEngine;

public class CardEffectSetCardAnimatorBoolean : CardEffectAnimator
{
    public string Name;
    public bool Value;

    protected override void UseAnimator(Animator animator)
    {
        animator.SetBool(this.Name, this.Value);
    }
}
