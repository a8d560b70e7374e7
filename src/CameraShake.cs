/*
 * Shakes the main camera around its starting position for a set duration and magnitude, then puts
 * it back. Only one shake runs at a time. The last instance to run Awake becomes the static Get.
 */
using System;
using UnityEngine;
using System.Collections;
using SynoNix;

#pragma warning disable

public class CameraShake : MonoBehaviour
{
    public static CameraShake Get { get; private set; }

    public float ShakeDuration = .5f;
    public float ShakeMagnitude = 0.1f;

    private IEnumerator shakeRoutine = null;

    public void Awake()
    {
        Get = this;
        // GetComponent<Camera>() must find a Camera on this object, or this line throws during
        // Awake.
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
    }

    public void Shake()
    {        
        // A call that arrives while a shake is already running is ignored rather than restarting
        // it.
        if( shakeRoutine == null )
        {
            shakeRoutine = DoShake( ShakeDuration, ShakeMagnitude );
            StartCoroutine( shakeRoutine );
        }
    }

    public void Shake(float shake_duration, float shake_magnitude)
    {
        if (shakeRoutine == null)
        {
            shakeRoutine = DoShake(shake_duration, shake_magnitude);
            StartCoroutine(shakeRoutine);
        }
    }

    public void StopShake()
    {
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            shakeRoutine = null;
        }
    }

    private IEnumerator DoShake( float shake_duration, float shake_magnitude )
    {
        float elapsed = 0.0f;

        // The position is taken from Camera.main, which need not be this object's camera, and is
        // restored at the end of the loop.
        var originalCamPos = Camera.main.transform.position;

        while (elapsed < shake_duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / shake_duration;

            // The damper keeps full strength until 75% of the duration, then falls in a straight
            // line to zero. At 87.5%, 4 × 0.875 − 3 = 0.5, so the damper is 0.5.
            float damper = 1.0f - Mathf.Clamp( 4.0f * percentComplete - 3.0f, 0.0f, 1.0f );

            // Each axis gets an independent random value in the range −1 to 1, scaled by the
            // magnitude.
            float x = (UnityEngine.Random.value * 2.0f - 1.0f);
            float y = (UnityEngine.Random.value * 2.0f - 1.0f);
            float z = (UnityEngine.Random.value * 2.0f - 1.0f);

            x *= shake_magnitude * damper;
            y *= shake_magnitude * damper;
            z *= shake_magnitude * damper;

            Vector3 offset = new Vector3( x, y, z );

            Camera.main.transform.position = originalCamPos + offset;
            
            if( shakeRoutine == null )
            {
                break;
            }

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        // Clearing the routine here lets the next Shake call start a new shake.
        shakeRoutine = null;
    }
}
