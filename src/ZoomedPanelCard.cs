/*
 * Owns two overlay images. The zoom image grows over a hovered card after a delay and then shows
 * hint panels; the drag image stands in for a card being dragged. StartZoom returns its coroutine
 * handle, which callers hand back to CancelZoom, and StartDrag cancels any running zoom first.
 * LinkedCardData is set by the card that starts a drag and read by the drop zones through the drag
 * image's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class ZoomedPanelCard : MonoBehaviour
{
    public AnimationCurve    ZoomCurve;
    public Image             ZoomImageLink;
    public Image             DragImageLink;
    public float             Delay=2.0f;
    
    public DeckBuilderCardData LinkedCardData;

    
    public List<GameObject> HintSpriteTable = new List<GameObject>();
    public List<TMP_Text> HintTextComponentTable = new List<TMP_Text>();
    
    RectTransform ZoomRectTransformLink;
    RectTransform DragRectTransformLink;
    Coroutine     ZoomRoutineInstance;
    bool          ItIsZoomed;
    //--
    Vector2       InitialScale;
    //--
    int           CardHintCount;
    
    //-------------------
	// Unity functions
	
	private void Start()
	{
        ZoomRectTransformLink = ZoomImageLink.GetComponent<RectTransform> ();
        // Both images start hidden at zero size, so nothing shows before the first zoom or drag.
        ZoomRectTransformLink.sizeDelta = Vector2.zero;
        ZoomImageLink.enabled = false;
        
        DragRectTransformLink = DragImageLink.GetComponent<RectTransform>();
        DragRectTransformLink.sizeDelta = Vector2.zero;
        DragImageLink.enabled = false;
        
        // Initial value
        foreach (GameObject s in HintSpriteTable) {
            s.SetActive(false);
        }
	}    
    
    //-------------------
    // Drag config function
    public void StartDrag(Vector3 position, Vector2 initial_scale, Sprite card_sprite)
    {
        // If drag is starting during zoom, zoom coroutine must be stopped to avoid conflict
        CancelZoom (ZoomRoutineInstance);
        
        DragRectTransformLink.position = position;
        // Final scale
        DragRectTransformLink.sizeDelta = initial_scale * (1 + ZoomCurve.Evaluate(ZoomCurve.keys[ZoomCurve.length-1].time));
        DragImageLink.sprite = card_sprite;
        DragImageLink.enabled = true;
    }
    public void EndDrag()
    {
        DragImageLink.enabled = false;
    }
    
    //-------------------
    // Zoom functions
    public Coroutine StartZoom(Vector3 position, Vector2 initial_scale, Sprite card_sprite, string[] hint_table)
    {
        // Only one zoom runs at a time; a new hover replaces the old coroutine.
        if (ZoomRoutineInstance != null)
        {
            StopCoroutine(ZoomRoutineInstance);
            ZoomRoutineInstance = null;
        }
        
        ZoomRectTransformLink.position = position;
        ZoomRectTransformLink.sizeDelta = Vector2.zero;
        ZoomImageLink.sprite = card_sprite;
        // Kept hidden and at zero size until the delay in ZoomRoutine has passed.
        ZoomImageLink.enabled = false;
        InitialScale = initial_scale;
        
        ZoomRoutineInstance = StartCoroutine(ZoomRoutine());
        
        // Set hints based on card data
        CardHintCount = 0;
        foreach (GameObject s in HintSpriteTable) {
            s.SetActive(false);
        }
        // Hint texts are filled now, but their panels appear only after the grow animation;
        // hint_table must not hold more entries than HintTextComponentTable.
        foreach (string t in hint_table) {
            HintTextComponentTable[CardHintCount].text = SynoNix.StringHelper.SafeFormat("<b>{0}</b> : {1}", new object[] {
                LocalizationManager.GetLocalizedText("UCG_Hint" + t + "Title"),
                LocalizationManager.GetLocalizedText("UCG_Hint" + t + "Desc")
                });
            CardHintCount ++;
        }
        
        return ZoomRoutineInstance;
    }
    public void CancelZoom(Coroutine zoom_routine)
    {
        // A handle that does not match leaves the coroutine running, but the hint and image resets
        // below still happen.
        if (ZoomRoutineInstance != null && ZoomRoutineInstance == zoom_routine) {
            StopCoroutine(ZoomRoutineInstance);
            ZoomRoutineInstance = null;
        }
        
        foreach (GameObject s in HintSpriteTable) {
            s.SetActive(false);
        }
        
        // Returns to the base size, not to zero.
        ZoomRectTransformLink.sizeDelta = InitialScale;
        ZoomImageLink.enabled = false;
        ItIsZoomed = false;
    }
    //-------------
    private IEnumerator ZoomRoutine()
    {
        // Delay defaults to 2 seconds; a CancelZoom or a new StartZoom during this wait stops the
        // zoom before it shows.
        yield return new WaitForSeconds (Delay);
        ZoomImageLink.enabled = true;
        DragImageLink.enabled = false;
        foreach (GameObject s in HintSpriteTable) {
            s.SetActive(false);
        }
        if (transform.childCount > 0) {
            float duration = 0;
            ItIsZoomed = true;
            float curve_length = ZoomCurve.keys[ZoomCurve.length-1].time;
            while (duration < curve_length) {
                duration += Time.deltaTime;
                ZoomRectTransformLink.sizeDelta = InitialScale * (1 + ZoomCurve.Evaluate(duration));
                yield return 0;
            }
            // Unity treats a yielded float like any other value that is not a yield instruction
            // and waits a single frame, not five seconds.
            yield return 5f;
            // One hint panel is shown for each hint text that StartZoom filled.
            for (int i=0 ; i < CardHintCount ; i++) {
                HintSpriteTable [i].SetActive(true);
            }
        }
    }

}
