/*
 * Sets Target to StartScale and tweens its local scale to EndScale. With no Target nothing moves,
 * but the base class's delay and duration waits still run.
 */
using DG.Tweening;
using UnityEngine;

public class CardEffectTweenScale : CardEffectTween
{
  public Transform Target;
  public Vector3 StartScale;
  public Vector3 EndScale;

  protected override void StartTween()
  {
    if (this.Target == null)
      return;
    this.Target.localScale = this.StartScale;
    this.Target.DOScale(this.EndScale, this.TweenDuration);
  }
}
