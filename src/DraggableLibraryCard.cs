/*
 * Card shown in the library panel. A double click asks the scene controller to add it to the deck
 * and marks it used only when that succeeds. RefreshDisplay sets how the card looks and whether it
 * takes input: a locked card is faded to 0.1 alpha with its badges hidden, and a card with no
 * copies left is half transparent. Both of those stop taking input; any other card is opaque and
 * interactive.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableLibraryCard : DraggableCardInterface
{
    public TMP_Text CountTextLink;
    public Image NewlyImageLink;
    public static GameObject DraggedObject;

    //-----------
    // Redefinition of DraggableCardInterface
    public override void OnDoubleClic()
    {
        if (DeckBuilderSceneControllerLink.AddCardToDeck(LinkedCardData, true)) {
            LinkedCardData.Use();
        }
        LinkedCardData.ItMustQuickZoom = true;
    }
    public override void SetupDraggedObject()
    {
        DraggedObject = DeckBuilderSceneControllerLink.ZoomedCardLink.DragImageLink.gameObject;
    }
    public override void MoveDraggedObject()
    {
        DraggedObject.GetComponent<Transform>().position = Input.mousePosition;
    }
    public override void CleanupDraggedObject()
    {
        if (DraggedObject != null) {
            DraggedObject = null;
        }
    }
    
    public override void RefreshDisplay()
    {
        if (LinkedCardData.IsLocked ()) {
            CardImageLink.color = new Color (1, 1, 1, 0.1f);
            NewlyImageLink.enabled = false;
            CountTextLink.enabled = false;
            
            // No longer draggable
            enabled = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        } else {
            if (LinkedCardData.AvailableCount == 0) {
                CardImageLink.color = new Color (1, 1, 1, 0.5f);
                
                // No longer draggable
                enabled = false;
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            } else {
                CardImageLink.color = new Color (1, 1, 1, 1.0f);
                enabled = true;
                GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            
            NewlyImageLink.enabled = LinkedCardData.IsNewlyUnlocked();
            // The count shows only above one, e.g. 2 shows "2" while 1 hides it; the text is
            // updated even when hidden.
            CountTextLink.enabled = LinkedCardData.AvailableCount > 1;
            CountTextLink.text = LinkedCardData.AvailableCount.ToString();
        }
        // Called on every branch, so a pending pulse also plays on locked or exhausted cards.
        base.RefreshDisplay();
    }
}
