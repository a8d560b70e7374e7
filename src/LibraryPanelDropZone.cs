/*
 * Shows the card library 30 cards to a page in child slots, filtered by the scene controller's
 * mana filter, and takes cards dragged back from the deck. DisplayPage rebuilds the current page
 * from DeckBuilderCardDataLibrary and recomputes the last page index, which the next and previous
 * buttons wrap around. A drop from the deck side removes the card from the deck, undoes its use
 * and refreshes the library cards. A drop of a library card only requests a pulse. Each drop turns
 * card zoom mode back on.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class LibraryPanelDropZone : MonoBehaviour, IDropHandler
{
    [Header ("Control links")]
    public DeckBuilderSceneController DeckBuilderSceneControllerLink;
    public TMP_Text PageNumberTextLink;
    [Header ("Prefabs")]
    public GameObject DeckBuilderLibraryCardPrefab;

    private List<RectTransform> LibrarySlotTransformTable = new List<RectTransform>();
    private int LibraryDisplayedPageIndex;
    /// <summary>
    /// Last valid page index, rewritten by every DisplayPage and read by the paging methods.
    /// </summary>
    private int LibraryLastPageIndex;
    
    //-------------------
	// Unity functions
	
    private void Awake()
    {
        LibrarySlotTransformTable.Clear();
        foreach (RectTransform t in transform) {
            if (t.tag == "DeckBuilderSlot") {
                LibrarySlotTransformTable.Add(t);
            }
        }
    }

    void Start()
    {
        LibraryDisplayedPageIndex = 0;
        DisplayPage (LibraryDisplayedPageIndex);
    }

    //-------------------
	// OnDrop function
    public void OnDrop(PointerEventData eventData)
    {
        DeckBuilderCardData data = null;
        if (DraggableLibraryCard.DraggedObject != null) {
            data = DraggableLibraryCard.DraggedObject.transform.parent.GetComponent<ZoomedPanelCard>().LinkedCardData;
            data.ItMustQuickZoom = true;
        } else if (DraggableDeckBuilderCard.DraggedObject != null) {
            data = DraggableDeckBuilderCard.DraggedObject.transform.parent.GetComponent<ZoomedPanelCard>().LinkedCardData;
            // Hides the drag image now, before the card data changes.
            DeckBuilderSceneControllerLink.ZoomedCardLink.EndDrag();
            DeckBuilderSceneControllerLink.RemoveCardFromDeck(data);
            data.CancelUse();
            data.ItMustQuickZoom = true;
            // Only the cards currently parented under this panel are refreshed; the page is not
            // rebuilt.
            RefreshCardsDisplay();
        }
        DeckBuilderSceneControllerLink.CardZoomModeIsDisabled = false;
    }
    
    //-------------
	// Custom external functions
    public void RefreshCardsDisplay()
    {
        DraggableLibraryCard[] cards = gameObject.GetComponentsInChildren<DraggableLibraryCard>();
        // Refresh every card in object
        foreach (DraggableLibraryCard c in cards) {
            c.RefreshDisplay();
        }
    }
    
    //-------------
    public void DisplayNextPage()
    {
        LibraryDisplayedPageIndex ++;
        // LibraryLastPageIndex is the last valid index, so paging wraps from the last
        // page to 0.
        if (LibraryDisplayedPageIndex > LibraryLastPageIndex) {
            LibraryDisplayedPageIndex = 0;
        }
        DisplayPage (LibraryDisplayedPageIndex);
    }
    //-------------
    public void DisplayPreviousPage()
    {
        LibraryDisplayedPageIndex --;
        // Going back from the first page wraps to the last one.
        if (LibraryDisplayedPageIndex < 0) {
            LibraryDisplayedPageIndex = LibraryLastPageIndex;
        }
        DisplayPage (LibraryDisplayedPageIndex);
    }

    //-------------
    public void RefreshCurrentPage()
    {
        DisplayPage (LibraryDisplayedPageIndex);
    }
    //-------------
    public void DisplayPage(int page_index)
    {
        int i = 0;
        int j = 0;
        int l = 0;
        // Position among the filtered cards of the first card on this page, e.g. page 2 starts at
        // filtered card 60.
        int page_layout_index = page_index * 30;

        // Start of page : reset all card effects
        DeckBuilderCardDataLibrary.ResetAllScheduledEffects();

        // Clear all existing card
        foreach (RectTransform t in LibrarySlotTransformTable) {
            foreach (Transform child_transform in t.transform) {
                Destroy (child_transform.gameObject);
            }
        }
        
        // j counts filtered cards across the whole table, while l counts the slots filled on this
        // page. Only cards with j from page_layout_index to page_layout_index + 29 are created, so
        // at least 30 slots are needed.
        j = 0;
        // Count only relevant cards
        for (i=0; i<DeckBuilderCardDataLibrary.CardDataTable.Count; i++) {
            DeckBuilderCardData data = DeckBuilderCardDataLibrary.CardDataTable[i];
            if (CheckManaFilter(DeckBuilderSceneControllerLink.GetManaFilterValue(), data.GetManaCost())) {
                if (j >= page_layout_index && j < page_layout_index + 30) {
                    // Created from the table index i, not from the filtered index j.
                    var card_instance = CreateLibraryCard(i);
                    card_instance.transform.SetParent (LibrarySlotTransformTable[l]);
                    card_instance.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    card_instance.GetComponent<RectTransform>().sizeDelta = LibrarySlotTransformTable[l].sizeDelta;
                    card_instance.transform.localScale = Vector3.one;
                    card_instance.GetComponent<DraggableLibraryCard>().RefreshDisplay();
                    l ++;
                }
                j++;	// Data index
            }
        }
        
        LibraryDisplayedPageIndex = page_index;
        // Number of pages needed minus one, e.g. 31 matching cards give (31 - 1) / 30 = 1, shown
        // as "1 / 2"; 30 cards give 0, and no match still counts as one page.
        LibraryLastPageIndex = j > 0 ? (j - 1) / 30 : 0;
        PageNumberTextLink.text = string.Format("{0} / {1}", 1 + LibraryDisplayedPageIndex, 1 + LibraryLastPageIndex);
    }
    
    //-----------
    private bool CheckManaFilter(int mana_filter, int mana_value)
    {
		// -1 passes every card, 7 passes any cost of 7 or more, and any other value needs an exact
		// match, e.g. filter 7 passes cost 9 but filter 3 does not.
		if (mana_filter == -1 || (mana_filter == 7 && mana_value >= 7) || mana_filter == mana_value) {
            return true;
        }
        return false;
    }
    
    //-------------
    private GameObject CreateLibraryCard(int card_data_index)
    {
        var card_instance = GameObject.Instantiate(DeckBuilderLibraryCardPrefab);
        DraggableLibraryCard draggable_card = card_instance.GetComponent<DraggableLibraryCard>();
        if (draggable_card.Setup(DeckBuilderCardDataLibrary.CardDataTable[card_data_index])) {
            return card_instance;
        } else {           
            GameObject.DestroyImmediate(card_instance);
        }
        return null;
    }
}
