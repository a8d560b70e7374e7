/*
 * Sets up the battle scene's visuals and menu panels and plays its dialog sequences. Awake and
 * Start both apply the player and opponent sprites and the board material from
 * GameManager.BattleData; when that is null, Start uses BattleManager's own battle data instead.
 * Start also hides the panels and fills BattleDialogEntryTable with the localization entries for
 * the selected battle. The intro and ending coroutines pick entries by substring, hand them to
 * DialogManagerComponent and poll until it stops playing, then set the flag that
 * HasFinishedDialogSequence reports. Button handlers open and close the extra, option, abort and
 * quit panels, save or restore card hover state and change scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using System;

public class IngameHudAndDialogController : MonoBehaviour
{
	public static IngameHudAndDialogController Get { get; private set; }
	/// <summary>
	/// Used only when the save holds an empty selected-battle string.
	/// </summary>
	public string BattleDialogFilter = "a0-f0";
	/// <summary>
	/// OnExitBattle compares the saved map zone and event indices with these two values to decide
	/// between the credits and the map.
	/// </summary>
	public int LastZoneIndex = 4;
	public int LastEventIndex = 3;
	/// <summary>
	/// Empty until Start fills it, so a sequence started before Start matches no entries.
	/// </summary>
	private List<string> BattleDialogEntryTable = new List<string>();

	public DialogManagerComponent DialogManagerComponentLink;
	public SpriteRenderer PlayerHudSpriteLink;
	public SpriteRenderer OpponentHudSpriteLink;
	public MeshRenderer BoardBackgroundMeshLink;
	public GameObject ExtraPanelLink;
	public GameObject OptionPanelLink;
	public GameObject AbortConfirmationPanelLink;
	public GameObject QuitConfirmationPanelLink;
	/// <summary>
	/// Reset to false when a sequence starts and set to true only after its last wait ends.
	/// </summary>
	private bool ItHasFinishedDialogSequence = false;
	private SceneLoader SceneLoaderLink;

	// Unity message
	void Awake()
	{
		Get = this;

		if (GameManager.BattleData != null)
		{
			PlayerHudSpriteLink.sprite = GameManager.BattleData.PlayerSprite;
			OpponentHudSpriteLink.sprite = GameManager.BattleData.OpponentSprite;

			if (GameManager.BattleData.BoardBackgroundMaterial != null)
			{
				BoardBackgroundMeshLink.material = GameManager.BattleData.BoardBackgroundMaterial;
			}
		}
	}

	void Start()
	{
		SceneLoaderLink = GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>();

		if (GameManager.BattleData != null)
		{
			PlayerHudSpriteLink.sprite = GameManager.BattleData.PlayerSprite;
			OpponentHudSpriteLink.sprite = GameManager.BattleData.OpponentSprite;

			if (GameManager.BattleData.BoardBackgroundMaterial != null)
			{
				BoardBackgroundMeshLink.material = GameManager.BattleData.BoardBackgroundMaterial;
			}
		}
		else
		{
			// This fallback expects BattleManager.Get and its BattleData to be set by the time
			// Start runs.
			PlayerHudSpriteLink.sprite = BattleManager.Get.BattleData.PlayerSprite;
			OpponentHudSpriteLink.sprite = BattleManager.Get.BattleData.OpponentSprite;
            
			if (BattleManager.Get.BattleData.BoardBackgroundMaterial != null)
			{
				BoardBackgroundMeshLink.material = BattleManager.Get.BattleData.BoardBackgroundMaterial;
			}
		}

		// Set panels inactive
		ExtraPanelLink.gameObject.SetActive(false);
		OptionPanelLink.SetActive(false);
		AbortConfirmationPanelLink.SetActive(false);
		QuitConfirmationPanelLink.SetActive(false);

		FillBattleDialogEntryTable();
	}

	public bool HasFinishedDialogSequence()
	{
		return ItHasFinishedDialogSequence;
	}

	public void PlayIntroductionSequence()
	{
		StartCoroutine(PlayIntroductionDialogs());
	}

	public void PlayEndSequence(bool has_win)
	{
		StartCoroutine(PlayBattleEndingDialog(has_win));
	}

	public void OnExtraPanelClic()
	{
		// The state read here decides the sound and hover handling: opening backs up the hover
		// state and disables hover, closing restores it.
		if (ExtraPanelLink.gameObject.activeInHierarchy)
		{
			CardHoverManager.Get.RestoreBackupedState();
			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Cancel);
		}
		else
		{
			CardHoverManager.Get.BackupStateAndDisable();
			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DefaultButton);
		}

		ExtraPanelLink.gameObject.SetActive(!ExtraPanelLink.gameObject.activeInHierarchy);
	}

	public void OnAbortClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Cancel);
		AbortConfirmationPanelLink.SetActive(true);
		ExtraPanelLink.gameObject.SetActive(false);
	}

	public void OnOptionClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DefaultButton);
		OptionPanelLink.SetActive(true);
		ExtraPanelLink.gameObject.SetActive(false);
	}

	public void OnExitClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DefaultButton);
		QuitConfirmationPanelLink.SetActive(true);
		ExtraPanelLink.gameObject.SetActive(false);
	}

	public void OnConfirmExitClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Ok);
		Application.Quit();
	}

	public void OnConfirmAbortClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Ok);
		CardHoverManager.Get.RestoreBackupedState();
		SceneLoaderLink.ChangeScene("01_Map");
	}

	public void OnCancelClic()
	{
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Cancel);
		CardHoverManager.Get.RestoreBackupedState();
		AbortConfirmationPanelLink.SetActive(false);
		QuitConfirmationPanelLink.SetActive(false);
	}

	public void OnExitBattle(bool player_has_won)
	{
		// Example: a win with saved zone 4 and event 3 and the default limits goes to 04_Credits;
		// a loss there, or a win elsewhere, goes to 01_Map.
		if (player_has_won &&
		    SaveManager.Instance.GetSavedInt(SaveManager.MapCurrentZoneIndex) == LastZoneIndex && 
		    SaveManager.Instance.GetSavedInt(SaveManager.MapCurrentEventIndex) == LastEventIndex)
		{
			SceneLoaderLink.ChangeScene("04_Credits");
		}
		else 
		{
			SceneLoaderLink.ChangeScene("01_Map");
		}
	}

	private IEnumerator PlayIntroductionDialogs()
	{
		ItHasFinishedDialogSequence = false;

		// Play intro dialogs
		foreach (string dialog_text in BattleDialogEntryTable)
		{
			// Every matching entry is passed in table order; intro entries leave the dialog shown
			// when done, while the later "-bf" entries set ItMustHideWhenCompleted to true.
			if (dialog_text.Contains("-intro"))
			{
				DialogManagerComponentLink.ItMustHideWhenCompleted = false;
				DialogManagerComponentLink.PlayDialogFromLocalizationPrefix(dialog_text);
			}
		}

		// Wait for the first sequence to be over
		while (DialogManagerComponentLink.ItIsPlayingDialog)
		{
			// Yielding 0 waits one frame before the flag is checked again.
			yield return 0;
		}

		// Start battle music
		GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>().StartMusic(AUDIO_MUSIC_TYPE.Ingame);

		// Play pre-battle dialogs
		foreach (string dialog_text in BattleDialogEntryTable)
		{
			if (dialog_text.Contains("-bf"))
			{
				DialogManagerComponentLink.ItMustHideWhenCompleted = true;
				DialogManagerComponentLink.PlayDialogFromLocalizationPrefix(dialog_text);
			}
		}

		// Wait for the second sequence to be over
		while (DialogManagerComponentLink.ItIsPlayingDialog)
		{
			yield return 0;
		}

		// End of dialogs sequence
		ItHasFinishedDialogSequence = true;
	}

	private IEnumerator PlayBattleEndingDialog(bool has_win)
	{
		// Example: has_win false picks "-lose", so only entries containing "-lose" are played.
		string dialog_name_filter = has_win ? "-won" : "-lose";

		ItHasFinishedDialogSequence = false;

		foreach (string dialog_text in BattleDialogEntryTable)
		{
			if (dialog_text.Contains(dialog_name_filter))
			{
				DialogManagerComponentLink.PlayDialogFromLocalizationPrefix(dialog_text, true);
			}
		}

		// Wait for the first sequence to be over
		while (DialogManagerComponentLink.ItIsPlayingDialog)
		{
			yield return 0;
		}

		// End of dialogs sequence
		ItHasFinishedDialogSequence = true;
	}

	private void FillBattleDialogEntryTable()
	{
		List<string> loca_entries;
		string selected_battle_filter = SaveManager.Instance.GetSavedString(SaveManager.SelectedBattleKey);
		// An entry is kept when it contains the filter anywhere, so the filter matches any entry
		// key that has it as a substring.
		if (selected_battle_filter == string.Empty)
		{
			selected_battle_filter = BattleDialogFilter;
		}
		DialogManagerComponent.LoadLocalizationData(out loca_entries);
		// Clearing first keeps a second fill from duplicating entries.
		BattleDialogEntryTable.Clear();
		foreach (string loca_text in loca_entries)
		{
			if (loca_text.Contains(selected_battle_filter))
			{
				BattleDialogEntryTable.Add(loca_text);
			}
		}
	}
}
