/*
 * Shows the player's deck as card objects inside child slots and accepts cards dropped onto the
 * deck area. Awake gathers the slots once. DisplayDeck empties them, sorts the deck by mana cost
 * and fills the slots in that order with cards built by CreateDeckCard. OnDrop works out what is
 * being dragged from the static DraggedObject fields of the two draggable card classes, and reads
 * the card data from the ZoomedPanelCard that parents the drag image.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class DeckPanelDropZone : MonoBehaviour, IDropHandler
{
    [Header ("Control links")]
    public DeckBuilderSceneController DeckBuilderSceneControllerLink;
    [Header ("Prefabs")]
    public GameObject DeckCardPrefab;
    
    private List<RectTransform> SlotTransformTable = new List<RectTransform>();
    //-----------------------
    public void Awake()
    {
        SlotTransformTable.Clear();
        // Enumerating a Transform yields only its direct children, in hierarchy order, and that
        // order fixes the slot order; each child is cast to RectTransform, so a plain Transform
        // child would throw.
        foreach (RectTransform t in transform) {
            if (t.tag == "DeckBuilderSlot") {
                SlotTransformTable.Add(t);
            }
        }
    }
 

    //-----------------------
    public void DisplayDeck(DeckCardsData player_deck_card_data)
    {
        // Clear all existing card
        foreach (RectTransform t in SlotTransformTable) {
            foreach (Transform child_transform in t.transform) {
                Destroy (child_transform.gameObject);
            }
        }
        
        // Sorting of card data by mana cost
        int i = 0;
        // Sorts the caller's list in place by ascending mana cost, e.g. costs 3, 1, 2 become 1, 2,
        // 3; List.Sort is not stable, so cards of equal cost may swap places.
        player_deck_card_data.Cards.Sort(delegate(CardData a, CardData b){
            return a.ManaData.Data.ManaCost.CompareTo(b.ManaData.Data.ManaCost);
            });
        foreach (CardData card_data in player_deck_card_data.Cards)
        {
            // Exists in our deck builder card list ?
            DeckBuilderCardData data = DeckBuilderCardDataLibrary.GetCardDataByName(card_data.name);
            // i advances only for cards found in the library, so skipped cards leave no empty
            // slot; the deck must not hold more loadable cards than there are slots.
            if (data != null)
            {
                // Setup fails only on null data, and data is non-null here, so an instance is
                // returned.
                var card_instance = CreateDeckCard(data);
                card_instance.transform.SetParent (SlotTransformTable[i]);
                RectTransform card_rect_transform = card_instance.GetComponent<RectTransform>();
                card_rect_transform.anchoredPosition3D = Vector3.zero;
                // SetParent keeps the world position by default, so the offset, size and scale are
                // reset to fit the card exactly into its slot.
                card_rect_transform.sizeDelta = SlotTransformTable[i].sizeDelta;
                card_rect_transform.localScale = Vector3.one;
                i++;
            } else {
                // Can be a non deck builder card
                Debug.LogWarning (string.Format ("Card \"{0}\" can't be loaded ( non-spawnable card ? ).", card_data.name));
            }
        }
    }
    
    //-------------
    public void OnDrop(PointerEventData eventData)
    {
        DeckBuilderCardData data = null;
        if (DraggableLibraryCard.DraggedObject != null) {
            data = DraggableLibraryCard.DraggedObject.transform.parent.GetComponent<ZoomedPanelCard>().LinkedCardData;
            if (DeckBuilderSceneControllerLink.AddCardToDeck(data, true)) {
                data.Use ();
            }
            // Set whether or not the add succeeded, so the card pulses on its next RefreshDisplay
            // in either case.
            data.ItMustQuickZoom = true;
        } else if (DraggableDeckBuilderCard.DraggedObject != null) {
            // Card is moved in another state, no change takeplace
            data = DraggableDeckBuilderCard.DraggedObject.transform.parent.GetComponent<ZoomedPanelCard>().LinkedCardData;
            data.ItMustQuickZoom = true;
        }
        // Turns back on the zoom mode that OnBeginDrag switched off.
        DeckBuilderSceneControllerLink.CardZoomModeIsDisabled = false;
    }
    
    //-------------
    public GameObject CreateDeckCard(DeckBuilderCardData linked_card_data)
    {
        var card_instance = GameObject.Instantiate(DeckCardPrefab);
        DraggableDeckBuilderCard draggable_card = card_instance.GetComponent<DraggableDeckBuilderCard>();
        if (draggable_card.Setup(linked_card_data)) {
            return card_instance;
        } else {            
            // DestroyImmediate removes the failed instance at once instead of at the end of the
            // frame.
            GameObject.DestroyImmediate(card_instance);
        }
        return null;
    }
}
