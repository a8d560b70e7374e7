/*
 * Waits TweenDelay, starts the subclass tween, then optionally waits TweenDuration. That wait is a
 * fixed timer and is not tied to the tween actually finishing.
 */
using SynoNix;
using System.Collections.Generic;

public abstract class CardEffectTween : CardEffect
{
  public float TweenDuration;
  public float TweenDelay;
  public bool WaitTweenEnds = true;

  protected override IEnumerable<Routine> EffectRoutineInternal()
  {
    yield return new WaitRoutine(this.TweenDelay);
    this.StartTween();
    if (this.WaitTweenEnds)
      yield return new WaitRoutine(this.TweenDuration);
  }

  protected abstract void StartTween();
}
