/*
 * Card shown in the deck panel: a double click takes it out of the deck, undoes its use and asks
 * for a pulse. A drag publishes the shared drag image through the static DraggedObject, which both
 * drop zones test.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableDeckBuilderCard : DraggableCardInterface
{
    public static GameObject DraggedObject;

    //-----------
    // Redefinition of DraggableCardInterface
    public override void OnDoubleClic()
    {
        DeckBuilderSceneControllerLink.RemoveCardFromDeck(LinkedCardData);
        LinkedCardData.CancelUse();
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
}
