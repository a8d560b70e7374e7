/*
 * Base behaviour for a deck builder card that reacts to double clicks and drags and can play a
 * short size pulse. Subclasses set what a double click does and how the shared drag image is
 * tracked, through OnDoubleClic and the three dragged-object hooks, and they may extend
 * RefreshDisplay. While a drag runs, the element itself stays in place and the ZoomedPanelCard's
 * drag image is shown instead. Zoom mode is turned off and raycasts pass through the element until
 * the drag ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableCardInterface : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    public DeckBuilderCardData LinkedCardData;
    public Image CardImageLink;

    private Vector3 StartPosition;
    private Vector2 InitialScale;
    private Transform InitialParent;
    private RectTransform RectTransformComponent;
    private Coroutine ZoomRoutine;
    private Coroutine QuickZoomRoutineLink;

    /// <summary>
    /// Static, so the tag lookup from the first Awake is shared by every card instance.
    /// </summary>
    protected static DeckBuilderSceneController DeckBuilderSceneControllerLink;
    
    private void Awake()
    {
        if (DeckBuilderSceneControllerLink == null) {
            DeckBuilderSceneControllerLink = GameObject.FindGameObjectWithTag ("DeckBuilderSceneController").GetComponent<DeckBuilderSceneController> ();
        }
        RectTransformComponent = GetComponent<RectTransform>();
    }
    
    //----
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a click count of exactly 2 reacts; a third rapid click reports 3 and is ignored.
        if (eventData.clickCount == 2) {
            // Avoid making new copies
            LinkedCardData.SetHasBeenClicked();
            OnDoubleClic ();
            // Runs after OnDoubleClic so that the ItMustQuickZoom flag set by both overrides
            // starts the pulse at once.
            RefreshDisplay();
            
            // New config can change 
            DeckBuilderSceneControllerLink.ZoomedCardLink.CancelZoom(ZoomRoutine);
            DeckBuilderSceneControllerLink.LibraryPanelDropZoneLink.RefreshCurrentPage ();
        }
    }
    
    // ----------
    public int GetManaCost()
    {
        return LinkedCardData.GetManaCost();
    }
    //-------------
    public bool Setup(DeckBuilderCardData linked_card_data)
    {
        if (linked_card_data == null) {
            return false;
        }
        LinkedCardData = linked_card_data;
        CardImageLink.sprite = LinkedCardData.CardSprite;
        return true;
    }
    //-------------
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Avoid making new copies
        LinkedCardData.SetHasBeenClicked();
        
        // Setup specific dragged object
        SetupDraggedObject();

		// Drop zones read this data back through the drag image's parent, so it must be set before
		// any drop happens.
		DeckBuilderSceneControllerLink.ZoomedCardLink.LinkedCardData = LinkedCardData;
        DeckBuilderSceneControllerLink.ZoomedCardLink.StartDrag (RectTransformComponent.position, RectTransformComponent.sizeDelta, LinkedCardData.CardSprite);
            
        StartPosition = transform.position;
        InitialParent = transform.parent;
        // Raycast is blocked when dragging
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Disable card zoom mode
        DeckBuilderSceneControllerLink.CardZoomModeIsDisabled = true;
    }
    //
    public void OnDrag(PointerEventData eventData)
    {
        // Specific dragged object
        MoveDraggedObject();
    }

    //
    public void OnEndDrag(PointerEventData eventData)
    {
        // Specific dragged object
        CleanupDraggedObject();

        // Stop zoom
        DeckBuilderSceneControllerLink.ZoomedCardLink.EndDrag();

        // Set this object back to raycast target so that it can detect drop zone
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // Enable card zoom mode
        DeckBuilderSceneControllerLink.CardZoomModeIsDisabled = false;
        // Refresh panel
        RefreshDisplay();
    }
    
    // Redefined functions
    public virtual void RefreshDisplay()
    {
        // The flag is consumed here, so one request gives one pulse.
        if (LinkedCardData.ItMustQuickZoom) {
            LinkedCardData.ItMustQuickZoom = false;
            // A pulse still running is stopped at its base size, which the new pulse then reads.
            if (QuickZoomRoutineLink != null) {
                StopCoroutine(QuickZoomRoutineLink);
                RectTransformComponent.sizeDelta = InitialScale;
            }
            QuickZoomRoutineLink = StartCoroutine(QuickZoomRoutine());
        }
    }        
    public virtual void OnDoubleClic()
    {
    }
    public virtual void SetupDraggedObject()
    {
    }
    public virtual void MoveDraggedObject()
    {
    }
    /// <summary>
    /// Called from OnEndDrag; the EventSystem sends OnDrop to the target before OnEndDrag to the
    /// source, so drop zones still find the static DraggedObject set.
    /// </summary>
    public virtual void CleanupDraggedObject()
    {
    }

    //-------------
    private IEnumerator QuickZoomRoutine()
    {
        float duration = 0;
        InitialScale = RectTransformComponent.sizeDelta;
        // The pulse lasts until the time of the curve's last key; the curve needs at least one
        // key, or this index is -1 and throws.
        float curve_length = DeckBuilderSceneControllerLink.CancelUseScaleCurve.keys[DeckBuilderSceneControllerLink.CancelUseScaleCurve.length-1].time;
        while (duration < curve_length) {
            duration += Time.deltaTime;
            // Size is the base size times one plus the curve value, e.g. a base of 100 x 140 with
            // a value of 0.2 gives 120 x 168; yield return 0 then waits one frame.
            RectTransformComponent.sizeDelta = InitialScale * (1 + DeckBuilderSceneControllerLink.CancelUseScaleCurve.Evaluate(duration));
            yield return 0;
        }
        RectTransformComponent.sizeDelta = InitialScale;
    }
}
