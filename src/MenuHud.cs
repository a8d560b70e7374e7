/*
 * Runs the map scene menu. Start starts the map music, finds the audio bank and scene loader by
 * tag, hides every panel and shows the name of the saved deck. The deck panel and the main menu
 * panel toggle, and opening either one closes the other. The remaining buttons open the option,
 * transmedia or quit panels, quit, or load another scene. LateUpdate writes the map progression
 * percentage every frame. Choosing a deck saves its index and refreshes the label.
 */
using UnityEngine;
using TMPro;

public class MenuHud : MonoBehaviour
{
    public GameObject DeckPanelLink;
    public GameObject MainMenuPanelLink;
    public GameObject OptionPanelLink;
    public GameObject TransmediaPanelLink;
    public GameObject QuitConfirmationPanelLink;
    public TextMeshProUGUI ProgressionText;
    public TextMeshProUGUI DeckIndexText;
    public Map MapLink;

	private bool ItIsWaitingFader;

	private SceneLoader SceneLoaderLink;
	private MenuAudioBank MenuAudioBankLink;

	// Unity message
	void Start ()
	{
		// Init Audio
		GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>().StartMusic(AUDIO_MUSIC_TYPE.Map);
		// Later button handlers use this reference without a null check, so an object tagged
		// AudioBank with a MenuAudioBank must exist.
		MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
                
        SceneLoaderLink = GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>();

        DeckPanelLink.gameObject.SetActive(false);
        MainMenuPanelLink.gameObject.SetActive(false);
        OptionPanelLink.SetActive(false);
        TransmediaPanelLink.SetActive(false);
        QuitConfirmationPanelLink.SetActive(false);

		// Init Deck Index
		SetDeckIndexText(SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey));
    }

	// Unity message
	void LateUpdate()
	{
		// The "#0.00" format always shows two decimals and at least one integer digit: 42.5
		// becomes "42.50 %" and 0.5 becomes "0.50 %".
		ProgressionText.text = MapProgression.MapProgressionPercent.ToString("#0.00") + " %";
	}

    public void OnDeckPanelClic()
    {
		// The sound is chosen from the state before the toggle: closing plays Cancel and opening
		// plays DefaultButton.
		if (DeckPanelLink.gameObject.activeInHierarchy)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
		}
		else
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		}

        DeckPanelLink.gameObject.SetActive(!DeckPanelLink.gameObject.activeInHierarchy);
        // Closing the main menu here means the two panels are never open at the same time.
        MainMenuPanelLink.gameObject.SetActive(false);
    }

    public void OnOptionPanelClic()
    {
		// This handler toggles the main menu panel, not OptionPanelLink, which only OnOptionClic
		// opens.
		if (MainMenuPanelLink.gameObject.activeInHierarchy)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
		}
		else
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		}
        
        MainMenuPanelLink.gameObject.SetActive(!MainMenuPanelLink.gameObject.activeInHierarchy);
        DeckPanelLink.gameObject.SetActive(false);
    }

    public void OnSwitchDeckClic()
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.GoToDeckBuilder);
    }

    public void OnEditDeckClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.GoToDeckBuilder);

		ItIsWaitingFader = true;
        SceneLoaderLink.ChangeScene("02_DeckBuilder");
    }

    public void OnTransmediaClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		MainMenuPanelLink.gameObject.SetActive(false);
        TransmediaPanelLink.SetActive(true);
    }

    public void OnOptionClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		MainMenuPanelLink.gameObject.SetActive(false);
        OptionPanelLink.SetActive(true);
    }

	public void OnCreditClic()
	{
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		SceneLoaderLink.ChangeScene("04_Credits");
	}
    
    public void OnExitClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.DefaultButton);
		MainMenuPanelLink.gameObject.SetActive(false);
        QuitConfirmationPanelLink.SetActive(true);
    }

    public void OnConfirmExitClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
		Application.Quit();
    }

    public void OnCancelExitClic()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
		QuitConfirmationPanelLink.SetActive(false);
    }

    public void OnSelectDeck(int deck_index)
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Selection);
        // The index is saved before the label is updated, so the menu shows the same deck the save
        // holds.
        SaveManager.Instance.SaveValue(SaveManager.SelectedDeckKey, deck_index);
        SetDeckIndexText(deck_index);
    }

    private void SetDeckIndexText(int deck_index)
    {
        // Example: index 0 uses "menu_button_deck_default", and index 3 builds the key
        // "menu_button_deck_3".
        if (deck_index == 0)
        {
            DeckIndexText.text =  LocalizationManager.GetLocalizedText("menu_button_deck_default");
        }
        else
        {
            // We display the deck our player has selected
            // The deck index goes from 1 to DeckNumber
            string key = string.Format("menu_button_deck_{0}", deck_index);
            DeckIndexText.text = LocalizationManager.GetLocalizedText(key);
        }
    }
}
