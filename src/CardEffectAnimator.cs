/*
 * Base for effects that act on animators of the BoardCardSlot above the parent card. Subclasses
 * supply UseAnimator, called for the card animator and then for the indicator animator, each only
 * when its flag is set.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public abstract class CardEffectAnimator : CardEffect
{
  public bool UseCardAnimator;
  public bool UseCardIndicatorAnimator;

  protected override IEnumerable<Routine> EffectRoutineInternal()
  {
      var boardCardSlot = this.ParentCard.GetComponentInParent<BoardCardSlot>();
      if (this.UseCardAnimator)
          this.UseAnimator(boardCardSlot.CardAnimator);
      if (this.UseCardIndicatorAnimator)
          this.UseAnimator(boardCardSlot.CardIndicatorAnimator);
      yield break;
  }

  protected abstract void UseAnimator(Animator animator);
}
