/*
 * Drives the battle HUD popups and a timed error banner. Awake registers the static instance,
 * finds the popups and error panel as children by name and hides the win, lose and error objects.
 * Start subscribes to BattleManager events, so BattleManager.Get must already be set by then. Game
 * over hides the extra panel button, turns off card hover and shows the win or lose popup. A card
 * unlock hands the card name to HUDCardUnlocked before showing its popup. Error messages show
 * localized text and are hidden again by a single tracked coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class HUDManager : MonoBehaviour
{
	public static HUDManager Get { get; private set; }
    public Button ExtraPanelButtonLink;

    private GameObject winPopup;
    private GameObject loosePopup;
    private GameObject CardUnlockPopup;

	private GameObject errorMessagePanel;
	private TextMeshProUGUI errorMessageText;
	private Coroutine hideErrorMessageRoutine;

	public float ErrorMessageDisplayTime = 2.0f;

	public bool IsDisplayingErrorMessage
	{
		get
		{
			// Before Awake runs the panel is still null, so this reports false instead of
			// throwing.
			return errorMessagePanel != null && errorMessagePanel.activeInHierarchy;
		}
	}

	// Unity message
	void Awake()
	{
		Get = this;

		// Each name must match a direct child exactly; a missing child makes Find return null and
		// the gameObject access throw.
		loosePopup = transform.Find("Loose_popup").gameObject;
		winPopup = transform.Find("Win_popup").gameObject;
		CardUnlockPopup = transform.Find("CardUnlock_Popup").gameObject; 

		errorMessagePanel = transform.Find("ErrorMessagePanel").gameObject;
		errorMessageText = errorMessagePanel.transform.Find("Text").GetComponent<TextMeshProUGUI>();

		loosePopup.SetActive(false);
		winPopup.SetActive(false);
		errorMessagePanel.SetActive(false);
	}

    void Start()
    {
        BattleManager manager = BattleManager.Get;
        manager.OnGameIsOver += ActivePopup;
        manager.OnGameOverEnd += DisablePopup;

        manager.OnStartCardUnlock += ActiveCardUnlockPopup;
        manager.OnEndCardUnlock += DisableCardUnlockPopup;
    }

    private void ActivePopup()
    {
        ExtraPanelButtonLink.gameObject.SetActive(false);
        CardHoverManager.Get.CanShowHover = false;

        // A draw counts as a loss, as the battle records it.
        if (BattleManager.PlayerInfos.HasLost == true)
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Lose);
            loosePopup.SetActive(true);
        }
        else
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Win);
            winPopup.SetActive(true);
        }
    }

    private void DisablePopup()
    {
        winPopup.SetActive(false);
        loosePopup.SetActive(false);
    }

    private void ActiveCardUnlockPopup(string card_name)
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.CardUnlocked);
        // The name must be assigned before SetActive, because HUDCardUnlocked reads it in
        // OnEnable, which runs during activation.
        CardUnlockPopup.GetComponent<HUDCardUnlocked>().CardToUnlockName = card_name;
        CardUnlockPopup.SetActive(true);
    }

    private void DisableCardUnlockPopup()
    {
        CardUnlockPopup.SetActive(false);
    }

	/// <summary>
	/// Each call restarts the hide timer, so every message stays its full display time.
	/// </summary>
	public void DisplayErrorMessage(string error_message_loca_key)
	{
		errorMessagePanel.SetActive(true);
		errorMessageText.text = LocalizationManager.GetLocalizedText(error_message_loca_key);

		// Without stopping the earlier routine, its timer could close a newer message early.
		if (hideErrorMessageRoutine != null)
		{
			StopCoroutine(hideErrorMessageRoutine);
		}
		hideErrorMessageRoutine = StartCoroutine(HideErrorMessagePanelRoutine());
	}

	private IEnumerator HideErrorMessagePanelRoutine()
	{
		// WaitForSeconds runs on scaled time, so with Time.timeScale at 0 the panel stays visible.
		yield return new WaitForSeconds(ErrorMessageDisplayTime);
		errorMessagePanel.SetActive(false);
	}
}
