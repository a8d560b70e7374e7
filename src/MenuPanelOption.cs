/*
 * Backs the options panel used in both the menu and battle scenes. Start copies the current
 * volumes and mute state from AudioManager into the widgets and hooks their listeners, so slider
 * moves apply at once. It uses whichever audio bank component is on the AudioBank-tagged object.
 * Cancel reloads the saved audio settings and resets the widgets. Validation saves the audio
 * settings and, if the language changed, stores it in PlayerPrefs, reloads localization and loads
 * the map scene. Both restore card hover state when a CardHoverManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelOption : MonoBehaviour {

	public Slider MusicSliderLink;
	public Slider SoundSliderLink;
	public Toggle MuteToggleLink;
    public GameObject LanguagePanelLink;
    public Button FrenchButtonLink;
    public Button EnglishButtonLink;
	private AudioManager AudioManagerLink;
	private MenuAudioBank MenuAudioBankLink;
	private IngameAudioBank IngameAudioBankLink;

    private int InitialLanguageIndex;
    private int CurrentLanguageIndex;

    // Unity message
    public void Start ()
	{
		AudioManagerLink = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		GameObject audioBankObject = GameObject.FindWithTag("AudioBank");
		MenuAudioBankLink = audioBankObject.GetComponent<MenuAudioBank>();
		IngameAudioBankLink = audioBankObject.GetComponent<IngameAudioBank>();

		// The values are set before the listeners are added, so the initial setup does not trigger
		// OnVolumeChange or play a slider sound.
		MusicSliderLink.value = AudioManagerLink.MusicVolume;
		SoundSliderLink.value = AudioManagerLink.SoundVolume;
		MusicSliderLink.onValueChanged.AddListener( delegate { OnVolumeChange(); } );
		SoundSliderLink.onValueChanged.AddListener( delegate { OnVolumeChange(); } );
		MuteToggleLink.isOn = AudioManagerLink.AudioIsMuted;
		MuteToggleLink.onValueChanged.AddListener(OnMuteChange);

        if (LanguagePanelLink != null)
        {
            // The language panel is shown only when a MenuAudioBank is present, which ties it to
            // the menu scene's audio bank.
            LanguagePanelLink.SetActive(MenuAudioBankLink != null);
            // When no language is saved yet, index 0 is used, which SetLanguageButton treats as
            // English.
            InitialLanguageIndex = PlayerPrefs.GetInt("LocalizationLanguage", 0);
            CurrentLanguageIndex = InitialLanguageIndex;
            SetLanguageButton();
        }
    }

	public void OnVolumeChange()
	{
		// Each move of either slider sends both slider values together.
		AudioManagerLink.SetVolumes(MusicSliderLink.value, SoundSliderLink.value);

		// Unity's bool conversion is false for a missing or destroyed component, which picks the
		// bank that exists in the current scene.
		if (MenuAudioBankLink)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.SliderMove);
		}
		else if (IngameAudioBankLink)
		{
			IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.SliderMove);
		}
		else
		{
			Debug.LogWarning("No AudioBank found.");
		}
	}

	public void OnMuteChange(bool is_muted)
	{
		AudioManagerLink.AudioIsMuted = is_muted;
		if (is_muted)
		{
			AudioManagerLink.StopAllMusic();
		}
		else
		{
			AudioManagerLink.RestartMusic();
		}
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);

		if (MenuAudioBankLink)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
		}
		else if (IngameAudioBankLink)
		{
			IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Cancel);
		}
		else
		{
			Debug.LogWarning("No AudioBank found.");
		}

		// Cancel reloads saved volumes, discarding slider changes applied live, and puts the sliders
		// and the language choice back. A slider move applies both sliders, so the saved sound
		// volume is kept before the music slider moves.
		AudioManagerLink.LoadAndApplySettings();
		float sound_volume = AudioManagerLink.SoundVolume;
		// Assigning a different value fires OnVolumeChange, so resetting a slider also applies
		// volumes and plays the slider sound.
		MusicSliderLink.value = AudioManagerLink.MusicVolume;
		SoundSliderLink.value = sound_volume;
		// Changing isOn fires OnMuteChange, so the music stops or restarts to match the saved mute
		// state.
		MuteToggleLink.isOn = AudioManagerLink.AudioIsMuted;
        if (LanguagePanelLink != null)
        {
            CurrentLanguageIndex = InitialLanguageIndex;
            SetLanguageButton();
        }
        if (CardHoverManager.Get != null)
        {
            CardHoverManager.Get.RestoreBackupedState();
        }
    }

	public void OnDoValidation()
	{
		gameObject.SetActive(false);

		if (MenuAudioBankLink)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
		}
		else if (IngameAudioBankLink)
		{
			IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Ok);
		}
		else
		{
			Debug.LogWarning("No AudioBank found.");
		}

        // The audio settings are saved whether or not the language changed.
        AudioManagerLink.SaveSettings();

        // Reload the scene if the language has changed
        if (InitialLanguageIndex != CurrentLanguageIndex)
        {
            PlayerPrefs.SetInt("LocalizationLanguage", CurrentLanguageIndex);
            LocalizationManager.LoadLocalization();

            GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>().ChangeScene("01_Map");
        }

        if (CardHoverManager.Get != null)
        {
            CardHoverManager.Get.RestoreBackupedState();
        }
    }

	public void OnResetProgression()
	{
		if (MenuAudioBankLink)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
		}
		else if (IngameAudioBankLink)
		{
			IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Ok);
		}
		else
		{
			Debug.LogWarning("No AudioBank found.");
		}
		
		// Resets progress by unlocking only zone 0, then reloads the map so it shows the reset.
		MapProgression.UnlockNextZone(0);
		GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>().ChangeScene("01_Map");
	}

    public void OnSetLanguage(int language_index)
    {
        // The choice is only recorded here; it is stored and applied only in OnDoValidation, and
        // OnCancel reverts it.
        CurrentLanguageIndex = language_index;

		if (MenuAudioBankLink)
		{
			MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
		}
		else if (IngameAudioBankLink)
		{
			IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Ok);
		}
		else
		{
			Debug.LogWarning("No AudioBank found.");
		}

        SetLanguageButton();
    }

    private void SetLanguageButton()
    {
        // Index 0 is English; the button for the current language is disabled so it cannot be
        // picked again.
        if (CurrentLanguageIndex == 0)
        {
            // Index 0 is English, so only the French button can be clicked while English is
            // active.
            FrenchButtonLink.interactable = true;
            EnglishButtonLink.interactable = false;
        }
        else
        {
            FrenchButtonLink.interactable = false;
            EnglishButtonLink.interactable = true;
        }
    }
}
