/*
 * Drives the hover zoom for one card slot on the shared ZoomedPanelCard. Each frame it checks
 * whether the pointer is over the slot while the slot holds a child, starting a zoom when the
 * pointer enters and cancelling it when the pointer leaves. ItIsZoomed makes StartZoom and
 * CancelZoom run once per change instead of every frame. Setting the controller's
 * CardZoomModeIsDisabled, as a drag does, cancels any zoom that is running.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelSlot : MonoBehaviour
{
    /// <summary>
    /// Added to the slot's world position to place the zoom image.
    /// </summary>
    public Vector3 Offset = Vector3.zero;
    
    private RectTransform RectTransformComponent;
    private bool ItIsZoomed;
    /// <summary>
    /// Handle returned by StartZoom and passed back to CancelZoom, so this slot stops only a zoom
    /// it started.
    /// </summary>
    private Coroutine ZoomRoutine;
    
    private static DeckBuilderSceneController DeckBuilderSceneControllerLink;
    
    private void Awake()
    {
        RectTransformComponent = GetComponent<RectTransform>();
        
        if (DeckBuilderSceneControllerLink == null) {
            DeckBuilderSceneControllerLink = GameObject.FindGameObjectWithTag ("DeckBuilderSceneController").GetComponent<DeckBuilderSceneController> ();
        }
    }
    
    //-------------
    private void LateUpdate()
    {
        if (!DeckBuilderSceneControllerLink.CardZoomModeIsDisabled) {
            // Check if we are in the slot
            if (transform.childCount > 0 && RectTransformUtility.RectangleContainsScreenPoint(RectTransformComponent, Input.mousePosition)) {
                if (!ItIsZoomed) {
                    StartZoom ();
                }
            } else {
                if (ItIsZoomed) {
                    CancelZoom ();
                }
            }
        } else {
            if (ItIsZoomed) {
                CancelZoom ();
            }
        }
    }
    
    private void StartZoom()
    {
        // Library card
        DraggableLibraryCard library_card = gameObject.GetComponentInChildren<DraggableLibraryCard>();
        // Library cards are tried first. Locked cards get no zoom, but ItIsZoomed is still set
        // below, so no retry happens until the pointer leaves.
        if (library_card && library_card.LinkedCardData.IsUnlocked()) {
            ZoomRoutine = DeckBuilderSceneControllerLink.ZoomedCardLink.StartZoom (RectTransformComponent.position + Offset, RectTransformComponent.sizeDelta, library_card.CardImageLink.sprite, library_card.LinkedCardData.Data.TempHints);
        } else {
            // Deck builder card
            DraggableDeckBuilderCard deck_builder_card = gameObject.GetComponentInChildren<DraggableDeckBuilderCard>();
            if (deck_builder_card && deck_builder_card.LinkedCardData.IsUnlocked()) {
                ZoomRoutine = DeckBuilderSceneControllerLink.ZoomedCardLink.StartZoom (RectTransformComponent.position + Offset, RectTransformComponent.sizeDelta, deck_builder_card.CardImageLink.sprite, deck_builder_card.LinkedCardData.Data.TempHints);
            }
        }
        ItIsZoomed = true;
    }
    
    private void CancelZoom()
    {
        DeckBuilderSceneControllerLink.ZoomedCardLink.CancelZoom(ZoomRoutine);
        ItIsZoomed = false;
    }
}
