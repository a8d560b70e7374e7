/*
 * Places one hand card's holder at a TF value on the hand spline, taking its world position and
 * facing from the spline point, tangent and up vector. Initialize must run first to supply the
 * spline and the AI flags.
 */
using DG.Tweening;
using UnityEngine;
using FluffyUnderware.Curvy;

public class HandSplineFollower : MonoBehaviour
{
    /// <summary>
    /// Public Variables.
    /// </summary>
    #region Public Variables

      public float TF { get; private set; }
      public float FinalPitchRotation = 84.0f;

    #endregion

    /// <summary>
    /// Private Variables.
    /// </summary>
    #region Private Variables

      private CurvySpline spline;
      private bool rotatesYaw;
      private bool rotatesRoll;

    #endregion

    /// <summary>
    /// Public Methods & Functions.
    /// </summary>
    #region Public Methods & Functions

    public void Initialize(Transform parent, CurvySpline spline, PLAYER_TYPE player_type, bool rotated)
    {
        this.spline = spline;
        transform.parent = parent;
        rotatesYaw = player_type == PLAYER_TYPE.AI;
        // Roll applies only to AI followers that were created rotated.
        rotatesRoll = rotatesYaw == true ? rotated : false;
    }

    public void SetTF(float tf, bool it_tweens)
    {
        TF = tf;

        Vector3 localPos = spline.Interpolate(TF);
        Vector3 tangent = spline.GetTangent(TF, localPos);
        Vector3 up = spline.GetOrientationUpFast(TF);

        Vector3 worldPos = spline.transform.TransformPoint(localPos);
        Vector3 worldTangent = spline.transform.TransformDirection(tangent);
        Vector3 worldUp = spline.transform.TransformDirection(up);

        float sign = 1.0f;
        float final_pitch = FinalPitchRotation;
        float final_roll = 0.0f;
        // For AI followers, both the up vector used for the look rotation and the pitch offset are
        // negated.
        if (rotatesYaw == true)
        {
            sign = -1.0f;
            final_pitch *= -1.0f;
        }
        if (rotatesRoll == true)
        {
            // A rotated AI card is turned an extra 180 degrees about the X axis.
            final_roll = 180.0f;
        }

        Quaternion look_rotation = Quaternion.LookRotation(worldTangent, sign * worldUp);
        look_rotation *= Quaternion.Euler(new Vector3(final_roll, final_pitch, 0)); // X -> roll : Y -> pitch : Z -> yaw
        // Killing running tweens first lets a new target replace one still in progress instead of
        // competing with it.
        transform.DOKill();
        
        if (it_tweens)
        {
            // Tweens run for the draw duration from the animation options; otherwise the pose is
            // set at once.
            transform.DOLocalRotate(look_rotation.eulerAngles, OptionsManager.Instance.AnimationOptions.DrawTweenDuration);
            transform.DOMove(worldPos, OptionsManager.Instance.AnimationOptions.DrawTweenDuration);
        }
        
        else
        {
            transform.localRotation = look_rotation;
            transform.position = worldPos;
        }
    }

    #endregion
}
