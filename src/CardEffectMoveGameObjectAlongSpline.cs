/*
 * Moves GameObjectToMove along a spline by parenting it to the SplineController on the child named
 * Controller and starting playback. When waiting is enabled, the routine blocks on a
 * ManualReturnRoutine that completes only when OnSplineEnded is called.
 */
using SynoNix;
using FluffyUnderware.Curvy.Controllers;
using System.Collections.Generic;
using UnityEngine;

public class CardEffectMoveGameObjectAlongSpline : CardEffect
{
  public GameObject GameObjectToMove;
  public bool WaitControllerReachesSplineEnd = true;
  private SplineController controller;
  /// <summary>
  /// One routine object per effect instance, released by OnSplineEnded.
  /// </summary>
  private ManualReturnRoutine routine = new ManualReturnRoutine();

  private void Awake()
  {
    // Requires a direct child named Controller carrying a SplineController.
    this.controller = this.transform.Find("Controller").GetComponent<SplineController>();
  }

  public void OnSplineEnded()
  {
    this.routine.Return();
  }

  protected override IEnumerable<Routine> EffectRoutineInternal()
  {
    this.GameObjectToMove.SetParent(this.controller.transform, true, true);
    this.controller.Play();
    if (this.WaitControllerReachesSplineEnd)
      yield return this.routine;
  }
}
