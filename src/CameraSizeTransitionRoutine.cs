/*
 * Tweens the main camera's BoardCamera orthographic size to a target over a set duration, eased by
 * the camera options. It reports completion only from the tween's OnComplete, so a routine that
 * waits on it resumes after the zoom ends.
 */
using SynoNix;
using DG.Tweening;
using UnityEngine;


public class CameraSizeTransitionRoutine : SynoNix.Routine
{
	readonly float targetSize;
	readonly float transitionDuration;

	public CameraSizeTransitionRoutine(float target_size, float transition_duration)
	{
		this.targetSize = target_size;
		this.transitionDuration = transition_duration;
	}

	public override void Execute()
	{
		base.Execute();

		BoardCamera board_camera = Camera.main.GetComponent<BoardCamera>();

		DOTween.To(() => board_camera.OrthoSize, x => board_camera.OrthoSize = x, this.targetSize, this.transitionDuration)
			.SetEase(Singleton<OptionsManager>.Instance.CameraOptions.EaseFunction)
			.OnComplete(OnTweenComplete);
	}

	void OnTweenComplete()
	{
		this.CallOnCompleted(true);
	}
}
