/*
 * Shows the details of the last clicked event and starts its battles. DisplayEventInformations
 * stores the event and fills the name and description from localization ids built from the zone
 * and event indexes. It also sets the boss sprite and the expert button, then restarts a grow
 * animation toward the size captured in Awake. The two start methods save the battle name and
 * expert flag, load that event's regular or expert battle prefab and switch scene, so they need a
 * prior DisplayEventInformations call.
 */
using System.Collections;
using System.Collections.Generic;
//Unity
using UnityEngine;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).
using TMPro;

public class MapZoneEventContentDisplayer : MonoBehaviour
{
    #region INSPECTOR
    public GameObject RootObjectLink;
    public TextMeshProUGUI NameTextLink;
    public TextMeshProUGUI DesciptionTextLink;
    public Image BossImageLink;
    public Button ExpertButtonLink;

    [Header("Status sprites")]
    public Sprite LockSprite;
    public Sprite UnlockSprite;
    public Sprite CompletedSprite;
    public Sprite FullyCompletedSprite;

    public float PanelDisplaySpeed = 25.0f;
    #endregion

    #region DATA_MEMBERS
    private MapZoneEvent SelectedZoneEventLink;
    private SceneLoader SceneLoaderLink;
    private MenuAudioBank MenuAudioBankLink;
    private Vector2 PanelSizeDelta;
    private Coroutine DisplayRoutineLink;
    #endregion

    #region MONOBEHAVIOURS
    private void Awake()
    {
        Hide();
        // This size is read before any display, because the animation later sets sizeDelta to zero
        // and grows it back.
        PanelSizeDelta = GetComponent<RectTransform>().sizeDelta;
    }

    private void Start()
    {
        // The audio bank and scene loader are found in Start, so the start buttons rely on Start
        // having run.
        MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
        SceneLoaderLink = GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>();
    }
    #endregion

    #region PUBLIC_METHODS
    public void Show()
    {
        RootObjectLink.SetActive(true);
    }

    public void Hide()
    {
        RootObjectLink.SetActive(false);
    }

    public void DisplayEventInformations(MapZoneEvent zone_event_to_display,
                                            int zone_index, int event_index,
                                            Sprite boss_image, bool it_must_enable_expert_button)
    {
        SelectedZoneEventLink = zone_event_to_display;
        string localization_text_id;


        //Show informations.
        RootObjectLink.SetActive(true);

        // Zone 1, event 2 gives the ids "menu_event_1_2_name" and "menu_event_1_2_description"; an
        // id with no translation is shown as the id itself.
        localization_text_id = string.Format("menu_event_{0}_{1}_name", zone_index, event_index);
        NameTextLink.text = LocalizationManager.GetLocalizedText(localization_text_id);

        localization_text_id = string.Format("menu_event_{0}_{1}_description", zone_index, event_index);
        DesciptionTextLink.text = LocalizationManager.GetLocalizedText(localization_text_id);

        // A null sprite hides the boss image rather than showing an empty one.
        if (boss_image != null)
        {
            BossImageLink.gameObject.SetActive(true);
            BossImageLink.sprite = boss_image;
        }
        else
        {
            BossImageLink.gameObject.SetActive(false);
        }

        ExpertButtonLink.interactable = it_must_enable_expert_button;

        //Shape animation.
        if (DisplayRoutineLink != null)
        {
            StopCoroutine(DisplayRoutineLink);
        }
        DisplayRoutineLink = StartCoroutine(DisplayRoutine());
    }

    public void OnStartRegularBattle()
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.StartNormalBattle);

        // Both start methods write the battle name in the "a{zone}-f{event}" form and differ only
        // in the expert flag, the sound and the prefab path.
        SaveManager.Instance.SaveValue<string>(SaveManager.SelectedBattleKey, SelectedZoneEventLink.GetBattleName());
        SaveManager.Instance.SaveValue<bool>(SaveManager.IsInExpertModeKey, false);
        
        GameManager.LoadBattleFromPrefab(SelectedZoneEventLink.RegularBattleDataName.Filepath);
        SceneLoaderLink.ChangeScene("03_Ingame");
    }

    public void OnStartHardBattle()
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Ok);
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.StartExpertBatttle);

        SaveManager.Instance.SaveValue<string>(SaveManager.SelectedBattleKey, SelectedZoneEventLink.GetBattleName());
        SaveManager.Instance.SaveValue<bool>(SaveManager.IsInExpertModeKey, true);
        
        GameManager.LoadBattleFromPrefab(SelectedZoneEventLink.ExpertBattleDataName.Filepath);
        SceneLoaderLink.ChangeScene("03_Ingame");
    }
    #endregion

    #region COROUTINES
    /// <summary>
    /// Grows the panel to the size it had on Awake, so a run restarted midway keeps the full size
    /// as its target.
    /// </summary>
    IEnumerator DisplayRoutine()
    {
        RectTransform panel_rect_transform_link = GetComponent<RectTransform>();
        Vector2 wanted_size_delta = PanelSizeDelta;
        float lerp_percent = 0.0f;

        // At a speed of 25 and 60 frames per second, each frame adds about 0.42, so the grow takes
        // three frames before the final snap.
        panel_rect_transform_link.sizeDelta = Vector2.zero;
        while (lerp_percent < 1.0f)
        {
            panel_rect_transform_link.sizeDelta = Vector2.Lerp(Vector2.zero, wanted_size_delta, lerp_percent);

            lerp_percent += Time.deltaTime * PanelDisplaySpeed;

            yield return 0;
        }

        panel_rect_transform_link.sizeDelta = wanted_size_delta;
    }
    #endregion
}
