/*
 * Fires the trigger named TriggerName on the animator passed in.
 */
using UnityEngine;

public class CardEffectSetAllBoardCardsTrigger : CardEffectUpdateAllBoardCardsAnimator
{
  public string TriggerName;

  protected override void UpdateAnimator(Animator animator)
  {
    animator.SetTrigger(this.TriggerName);
  }
}
