/*
 * Starts a camera shake with the configured duration and magnitude, and finishes at once without
 * waiting for it.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class CardEffectCameraShake : CardEffect
{
    public float Duration;
    public float Magnitude;

    protected override IEnumerable<Routine> EffectRoutineInternal()
    {
        CameraShake.Get.Shake(this.Duration, this.Magnitude);
        yield break;
    }
}
