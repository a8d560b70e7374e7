/*
 * Moves a ScrollRect's scroll position and the element's scale together toward targets over time.
 * SetScrolling or ResetScrolling sets the targets and starts the UpdateScrolling coroutine, which
 * eases both along ZoomFactorCurve. LateUpdate writes ScrollValues back every frame, so the
 * ScrollRect keeps these values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollRectController : MonoBehaviour 
{
	RectTransform RectTransformComponent;
	ScrollRect ScrollRectLink;

	public Vector2 ScrollValues;
	private Vector2 ScrollTarget = new Vector2(0.5f, 0.5f);
	
	private float ZoomValue = 1.0f;
	private float ZoomTarget = 1.0f;
	
	public AnimationCurve ZoomFactorCurve;
		
	[HideInInspector]
	public bool ZoomIsInProgress = false;
		
	void Awake () 
	{
		RectTransformComponent = GetComponent<RectTransform> ();
		ScrollRectLink = GetComponent<ScrollRect>();
		
		ScrollValues.x = ScrollRectLink.horizontalNormalizedPosition;
		ScrollValues.y = ScrollRectLink.verticalNormalizedPosition;
	}

	void LateUpdate()
	{
		// Applying the values again late in each frame overrides any position the ScrollRect
		// itself set during that frame.
		ScrollRectLink.horizontalNormalizedPosition = ScrollValues.x;
		ScrollRectLink.verticalNormalizedPosition = ScrollValues.y;
	}

    public void SetScrolling(float x_value, float y_value, float zoom_value)
	{
		// Calls made while a move is running are dropped, not queued.
		if (ZoomIsInProgress)
			return;
			
		ScrollTarget.x = x_value;
		ScrollTarget.y = y_value;
		
		ZoomTarget = zoom_value;

		StartCoroutine(UpdateScrolling());
	}

    public void ResetScrolling()
    {
		if (ZoomIsInProgress)
			return;
			
        ScrollTarget.x = 0.5f;
        ScrollTarget.y = 0.5f;

        ZoomTarget = 1.0f;

        StartCoroutine(UpdateScrolling());
    }
	
	IEnumerator UpdateScrolling ()
	{
		float timer = 0.0f;
		ZoomIsInProgress = true;
		
		// The animation lasts as long as the time of the curve's last key; for example, 0.5
		// seconds if that key sits at 0.5.
		float zoom_duration = ZoomFactorCurve.keys[ZoomFactorCurve.length-1].time;
				
		//*---Scroll Vars---*
		
		Vector2 initial_scoll_values;
		initial_scoll_values.x = ScrollValues.x;
		initial_scoll_values.y = ScrollValues.y;
				
		//*---Zoom Vars---*
		
		float initial_zoom_value = ZoomValue;
		
		//*---Scroll speed: Will be constant---*
		
		Vector2 scroll_speed;
		scroll_speed.x = ScrollTarget.x - ScrollValues.x;
		scroll_speed.y = ScrollTarget.y - ScrollValues.y;
		scroll_speed /= zoom_duration;
		

		while(timer <= zoom_duration)
		{
			//*---Scroll interpolation 1)from initial to target position 2)applying the zoom factor curve---*
			
            ScrollValues = Vector2.Lerp(initial_scoll_values, ScrollTarget, this.ZoomFactorCurve.Evaluate(timer));
			ScrollRectLink.horizontalNormalizedPosition = ScrollValues.x;
			ScrollRectLink.verticalNormalizedPosition = ScrollValues.y;
			
			//*---Zoom interpolation 1)from initial to target scale 2)applying the zoom factor curve---*
			
			ZoomValue = Mathf.Lerp(initial_zoom_value, ZoomTarget, this.ZoomFactorCurve.Evaluate(timer));			//Zoom Animation
			this.RectTransformComponent.localScale = new Vector2(ZoomValue, ZoomValue);							
			
			//Timer
			timer += Time.deltaTime;
			
			// Yielding a value waits one frame before the loop continues.
			yield return 0.0f;
		}

		//Assuring precision
		ScrollValues.x = ScrollTarget.x;
		// Positions and scale are set exactly to the targets, because the last sampled time can
		// fall short of the curve's end.
		ScrollRectLink.horizontalNormalizedPosition = ScrollValues.x; 
		
		ScrollValues.y = ScrollTarget.y;
		ScrollRectLink.verticalNormalizedPosition = ScrollValues.y; 
		
		ZoomValue = ZoomTarget;
		this.RectTransformComponent.localScale = new Vector2(ZoomValue, ZoomValue);
		
		ZoomIsInProgress = false;
	}
}
