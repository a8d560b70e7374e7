/*
 * Runs the deck-building scene. On Start it loads the card library and one saved deck slot. After
 * that it keeps the in-memory deck (PlayerDeckData), the deck panel, the card count text and the
 * mana sliders in step whenever cards are added, removed, cleared or reloaded. Buttons that need
 * confirmation open the QuestionPanel and record a pending action in ButtonActionToDo and
 * NextDeckIndex. The two question-answer handlers then read the panel's QuestionType and either
 * run DoAction, open a follow-up Save or Warning question, or act directly. DeckHasBeenModified
 * decides whether a save prompt comes before changing deck or exiting, and it also sets whether
 * the Save button can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

public class DeckBuilderSceneController : MonoBehaviour
{
    //  Private variable(s)
    //
    private bool         DeckHasBeenModified	= false;
	private bool		 ItIsWaitingFader		= false;
    private SceneLoader  SceneLoaderLink        = null;
    private DeckAudioBank DeckAudioBankLink     = null;
    /// <summary>
    /// Deck slots are numbered from 1, because SelectDeck reads DeckButtonList[deck_index - 1]. The
    /// value stays -1 until Start selects a deck.
    /// </summary>
    private int          SelectedDeckIndex	    = -1;
    /// <summary>
    /// Holds the slot chosen in OnDeckButton until DoAction switches to it, then goes back to -1.
    /// </summary>
    private int          NextDeckIndex		    = -1;
    /// <summary>
    /// Holds -1 or a filter index. UpdateManaValueFilterButton lights the image at this value plus
    /// one.
    /// </summary>
    private int          ManaFilterValue	    = -1;
	/// <summary>
	/// The action DoAction runs once the player confirms. OnSaveDeckButton sets it to None, so
	/// confirming the under-30 Warning after a plain save does nothing more.
	/// </summary>
	private	BUTTON_ACTION ButtonActionToDo		= BUTTON_ACTION.None;

	//  Public variable(s)
	//
	[Header("Controls & Panels")]
	public TextMeshProUGUI  SelectedDeckTextLink           = null;
    public Button           SaveButtonLink                 = null;
    public LibraryPanelDropZone LibraryPanelDropZoneLink   = null;
	public DeckPanelDropZone DeckPanelDropZoneLink         = null;
	public QuestionPanel    QuestionPanelLink			   = null;
    public TMP_Text         PageNumberTextLink             = null;
	public TMP_Text         DeckCardCountTextLink          = null;
    public AnimationCurve   CancelUseScaleCurve            = null;
    public AnimationCurve   ZoomScaleCurve                 = null;
	public ZoomedPanelCard  ZoomedCardLink                 = null;	
    /// <summary>
    /// Element i is the button for deck slot i + 1. SelectDeck disables the button of the current
    /// slot.
    /// </summary>
    public List<Button> DeckButtonList                     = new List<Button>();
    /// <summary>
    /// Indexed by mana cost clamped to 7, so it needs at least eight entries.
    /// </summary>
    public List<ManaSlider> ManaSliderList                 = new List<ManaSlider>();
    /// <summary>
    /// Index 0 belongs to filter value -1, and index n + 1 belongs to filter n.
    /// </summary>
    public List<Image> ManaValueToggleImageTable           = new List<Image>();

	[Header("Tutorials")]
	public DialogManagerComponent     DialogManagerLink    = null;
	public TutorialData				  IntroductionTutorialData;

	[HideInInspector]
	public bool				CardZoomModeIsDisabled       = false;
	[HideInInspector]
	public DeckCardsData    PlayerDeckData               = null;



	//  Local class
	//
	private enum                BUTTON_ACTION  { None, Exit, ChangeDeck };

	private void Awake()
	{
	}

    private void Start()
    {
        GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>().StartMusic(AUDIO_MUSIC_TYPE.Deck);

        SceneLoaderLink    = GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>();
        DeckAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<DeckAudioBank>();

        QuestionPanelLink.gameObject.SetActive(false);

		DeckBuilderCardDataLibrary.LoadCardData();


		// When the stored selected deck is 0, the last edited deck opens instead. Mathf.Max keeps
		// the slot at 1 or more, so a stored 0 opens deck 1.
		if (SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey) == 0)
		{
			SelectDeck(Mathf.Max(1, SaveManager.Instance.GetSavedInt(SaveManager.LastEditedDeckKey)));
		}
		else
		{
			SelectDeck(Mathf.Max(1, SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey)));
		}
        

        if (IntroductionTutorialData.MustBeDisplay())
        {
            DialogManagerLink.PlayDialogFromLocalizationPrefix(IntroductionTutorialData.DialogEntryPrefix, true);
        }
     
        // Lights the first toggle image (filter value -1).
        UpdateManaValueFilterButton(-1);
    }

    public int GetManaFilterValue()
    {
        return ManaFilterValue;
    }

	//  Getters
	//
	public int GetDeckCardCount()
	{
		return PlayerDeckData.Cards.Count;
	}
	//
	//  End of Getters


	//  Event(s)
	//
	public void OnResetDeckButton()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
        QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Reload, false);

        CardZoomModeIsDisabled = true;
    }

    public void OnClearDeckButton()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
        QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Clear, false);

        CardZoomModeIsDisabled = true;
    }

    public void OnDeckButton(int deck_index)
    {
		DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);

		ButtonActionToDo = BUTTON_ACTION.ChangeDeck;
		NextDeckIndex = deck_index;
        QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.ChangeDeck, false);

        CardZoomModeIsDisabled = true;
    }

	/// <summary>
	/// Fewer than 30 cards only shows the Warning, and nothing is saved. A full deck is saved, then
	/// reloaded through SelectDeck, which redraws the panels and clears the modified flag.
	/// </summary>
	public void OnSaveDeckButton()
	{
        ButtonActionToDo = BUTTON_ACTION.None;

        if (GetDeckCardCount() < 30)
		{
            DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
            QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Warning, false);

            CardZoomModeIsDisabled = true;
        }
		else
		{
            DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.SaveDeck);
			SaveDeck(SelectedDeckIndex);
            SelectDeck(SelectedDeckIndex);
        }
	}

	public void OnExitButton()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);

        ButtonActionToDo = BUTTON_ACTION.Exit;
        QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Exit, false);

        CardZoomModeIsDisabled = true;
    }

	public void OnNextLibraryPage()
	{
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
		LibraryPanelDropZoneLink.DisplayNextPage();
	}

    public void OnPreviousLibraryPage()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
		LibraryPanelDropZoneLink.DisplayPreviousPage();
    }

    /// <summary>
    /// The left button is the declining answer. For a Save question, declining still runs the
    /// pending deck change or exit, without saving. Any other question just closes.
    /// </summary>
    public void OnQuestionLeftButton()
	{
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.Cancel);

        QuestionPanelLink.gameObject.SetActive(false);

		CardZoomModeIsDisabled = false;

		switch (QuestionPanelLink.QuestionType)
        {
			case QUESTION_PANEL_TYPE.Save:
				DoAction();
				break;
		}
	}

    /// <summary>
    /// The right button is the confirming answer. For some question types it opens a follow-up
    /// question instead of acting at once, and ButtonActionToDo stays set so the final answer can
    /// still run it.
    /// </summary>
    public void OnQuestionRightButton()
    {
		QuestionPanelLink.gameObject.SetActive(false);

        CardZoomModeIsDisabled = false;

        switch (QuestionPanelLink.QuestionType)
        {
            case QUESTION_PANEL_TYPE.Warning:
				DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.Ok);
				DoAction();

				break;

			case QUESTION_PANEL_TYPE.ChangeDeck:
				DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.NewDeck);

				// With unsaved edits, a deck change first asks whether to save. Otherwise it
				// switches at once.
				if (DeckHasBeenModified)
				{
					CardZoomModeIsDisabled = true;
					QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Save, false);
				}
				else
				{
					DoAction();
				}
				
				break;

			case QUESTION_PANEL_TYPE.Reload:
				DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.NewDeck);
				// Reloading the current slot from file throws away unsaved edits.
				SelectDeck(SelectedDeckIndex);

				break;

			case QUESTION_PANEL_TYPE.Clear:
				DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DeleteDeck);
				ClearDeck();

                break;

            case QUESTION_PANEL_TYPE.Exit:

				// Same rule as ChangeDeck: unsaved edits add a Save question before leaving.
				if (DeckHasBeenModified)
				{
					CardZoomModeIsDisabled = true;
                    DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
					QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Save, false);
				}
				else
				{
					DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.Ok);
                    DoAction();
				}

				break;

			case QUESTION_PANEL_TYPE.Save:
				// A deck too small to save leads to the Warning, with the pending action still
				// set. Example: exit with 25 edited cards: Exit, then Save, then Warning;
				// confirming the Warning runs DoAction and leaves without saving.
				if (GetDeckCardCount() < 30)
				{
					CardZoomModeIsDisabled = true;
					DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
					QuestionPanelLink.Setup(QUESTION_PANEL_TYPE.Warning, false);
				}
				else
				{
					DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.SaveDeck);
					SaveDeck(SelectedDeckIndex);
					SelectDeck(SelectedDeckIndex);
					DoAction();
				}

                break;
		}
    }

	public void OnManaFilter()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
        ApplyFilterToLibrary(LIBRARY_FILTER_TYPE.Mana);
    }

	public void OnAttackFilter()
	{
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
        ApplyFilterToLibrary(LIBRARY_FILTER_TYPE.Attack);
	}

	public void OnHealthFilter()
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);
        ApplyFilterToLibrary(LIBRARY_FILTER_TYPE.Health);
    }

    public void OnSetupManaValueFilter(int mana_value_filter_index)
    {
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DefaultButton);    
            
        UpdateManaValueFilterButton(mana_value_filter_index);
        LibraryPanelDropZoneLink.DisplayPage(0);
    }
	//
	//  End of Event(s)


	public void DisplayDeckIsFullWarning()
	{
		DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.DeckFull);
	}

    /// <summary>
    /// At 30 cards or more it returns false and changes nothing. Passing false for
    /// it_must_play_sound adds the card (or refuses it) silently. A successful add redraws the deck
    /// panel and marks the deck as modified.
    /// </summary>
    public bool AddCardToDeck(DeckBuilderCardData linked_card_data, bool it_must_play_sound)
	{
		if(PlayerDeckData.Cards.Count >= 30)
		{
			if(it_must_play_sound)
			{
				DisplayDeckIsFullWarning();
			}
			
			return false;
		}
		else
		{
			if (it_must_play_sound)
			{
				DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.AddCard);
			}

			PlayerDeckData.Cards.Add(linked_card_data.Data);
			FillDeckPanelWithDeckCards();

            SetDeckIsModified(true);

			return true;
		}
	}

	/// <summary>
	/// List.Remove drops the first equal entry. If the card is not found, the list stays the same,
	/// but the sound still plays and the deck is still marked modified.
	/// </summary>
	public void RemoveCardFromDeck(DeckBuilderCardData linked_card_data)
	{
        DeckAudioBankLink.PlaySound(AUDIO_DECK_SOUND_TYPE.RemoveCard);

		PlayerDeckData.Cards.Remove(linked_card_data.Data);
		FillDeckPanelWithDeckCards();

        SetDeckIsModified(true);
    }

	public void SetDeckIsModified(bool deck_has_been_modified)
	{
		DeckHasBeenModified     = deck_has_been_modified;
		SaveButtonLink.interactable = DeckHasBeenModified;
	}


	/// <summary>
	/// Loads the slot's file into PlayerDeckData before updating the library's available counts and
	/// redrawing, so both panels reflect the new deck. It also records the slot as the last edited
	/// one and ends in the unmodified state.
	/// </summary>
	private void SelectDeck(int deck_index)
	{
		SelectedDeckIndex = deck_index;
        foreach (Button current_button in DeckButtonList)
        {
            current_button.interactable = true;
        }
        DeckButtonList[deck_index - 1].interactable = false;

        SaveManager.Instance.SaveValue(SaveManager.LastEditedDeckKey, SelectedDeckIndex);
        SelectedDeckTextLink.text = LocalizationManager.GetLocalizedText(string.Format("menu_button_deck_{0}", SelectedDeckIndex));
        DeckCardsData.LoadPlayerDeckFromFile(deck_index, out PlayerDeckData);		
		DeckBuilderCardDataLibrary.UpdateCardDataAvailableCount(PlayerDeckData);
		LibraryPanelDropZoneLink.DisplayPage(0);
		FillDeckPanelWithDeckCards();
		SetDeckIsModified(false);
	}

	/// <summary>
	/// Rebuilds PlayerDeckData from the cards under the deck panel, in hierarchy order, so the
	/// saved order follows the panel rather than the previous list. The slot is also stored as the
	/// selected deck.
	/// </summary>
	private void SaveDeck(int deck_index)
    {
		DraggableDeckBuilderCard[] card_list = DeckPanelDropZoneLink.gameObject.GetComponentsInChildren<DraggableDeckBuilderCard>();
		PlayerDeckData.Cards.Clear();

		foreach (var current_card in card_list)
		{
			PlayerDeckData.Cards.Add(current_card.LinkedCardData.Data);
		}



		DeckCardsData.SavePlayerDeckToFile(PlayerDeckData, deck_index);

        SaveManager.Instance.SaveValue(SaveManager.SelectedDeckKey, deck_index);
		SetDeckIsModified(false);
    }

	/// <summary>
	/// Blocks zooming while the map scene loads.
	/// </summary>
	private void Exit()
    {
		CardZoomModeIsDisabled = true;
		ItIsWaitingFader = true;
        SceneLoaderLink.ChangeScene   ("01_Map"); 
    }

    /// <summary>
    /// Every card goes back to the library, so the available counts are reset and the library is
    /// redrawn. The cleared deck counts as modified until it is saved.
    /// </summary>
    private void ClearDeck()
    {
		PlayerDeckData.Cards.Clear();
		FillDeckPanelWithDeckCards();
		SetDeckIsModified(true);

		DeckBuilderCardDataLibrary.ResetCardDataAvailableCount();
		LibraryPanelDropZoneLink.RefreshCardsDisplay();
    }

	/// <summary>
	/// Called after every change to PlayerDeckData, so the panel, the count text and the sliders
	/// never drift apart.
	/// </summary>
	private void FillDeckPanelWithDeckCards()
	{
		DeckPanelDropZoneLink.DisplayDeck(PlayerDeckData);
        UpdateDeckCardCountText();
        SetupManaDistributionSliders();
    }

    private void UpdateDeckCardCountText()
    {
		DeckCardCountTextLink.text = string.Format("{0} / 30", GetDeckCardCount());
    }

	private void SetupManaDistributionSliders()
	{
		// Costs of 7 or more share the last slider. For example, a cost of 9 gives Min(7, 9) = 7.
		int max_value = 7;

		// Reset first, because the loop below only increments.
		foreach(ManaSlider current_slider in ManaSliderList)
		{
			current_slider.SetValue(0);
		}

		foreach (CardData current_card_data in PlayerDeckData.Cards)
		{
            int slider_index = Mathf.Min(max_value, current_card_data.ManaData.Data.ManaCost);
            ManaSliderList[slider_index].IncreaseValue();
		}
	}

	private void DoAction()
	{
		// The action is reset to None afterwards, so each pending action runs at most once.
		switch (ButtonActionToDo)
		{
			case BUTTON_ACTION.ChangeDeck:
				SelectDeck(NextDeckIndex);
				NextDeckIndex = -1;

				break;

			case BUTTON_ACTION.Exit:

				Exit();
				break;
		}

		ButtonActionToDo = BUTTON_ACTION.None;
	}

	private void ApplyFilterToLibrary(LIBRARY_FILTER_TYPE filter_type_to_use)
	{
		// Re-sorts the shared library data, then returns to the first page so the sorted order
		// shows from the start.
		DeckBuilderCardDataLibrary.SortLibrary(filter_type_to_use);
		LibraryPanelDropZoneLink.DisplayPage(0);
	}

	private void UpdateManaValueFilterButton(int mana_value_filter_index)
	{
		ManaFilterValue = mana_value_filter_index;
		 
		// Turns every image off, then lights only the chosen one.
		foreach(Image current_image in ManaValueToggleImageTable)
        {
			current_image.enabled = false;
		}

		ManaValueToggleImageTable[ManaFilterValue + 1].enabled = true;
	}
}
