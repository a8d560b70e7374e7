//Unity
using UnityEngine;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).

/// <summary>
/// One event button inside a zoomed zone. It shows its saved state as a sprite, is interactable
/// unless locked, and on click records the zone and event and fills the shared content panel.
/// </summary>
public class MapZoneEvent : MonoBehaviour
{
    #region INSPECTOR
    [Header("Setup")]
    public int EventIndex;
    public FilePath RegularBattleDataName;
    public FilePath ExpertBattleDataName;
    public Sprite BossSprite;

    [Header("Links")]
    public MapZoneEventContentDisplayer EventContentDisplayerLink;
    #endregion

    #region DATA_MEMBERS
    private string EventSaveKeyName;
    private int ZoneIndex;
    private bool ExpertModeIsUnlocked;
    private static MenuAudioBank MenuAudioBankLink;
    #endregion

    #region MONOBEHAVIOURS
    private void Awake()
    {
        GameObject display_panel = GameObject.FindWithTag("MapEventPanelObject");
        // The tagged panel replaces whatever was assigned in the inspector.
        EventContentDisplayerLink = display_panel.GetComponent<MapZoneEventContentDisplayer>();

        if (MenuAudioBankLink == null)
        {
            MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
        }
    }

    void Start()
    {
        MAP_ELEMENT_STATE state;
        Image img = GetComponent<Image>();
        // The zone index is read from the parent's MapZoneEventDisplayer, so the event must sit
        // directly under it.
        ZoneIndex = transform.parent.GetComponent<MapZoneEventDisplayer>().MapZoneLink.ZoneIndex;

        state = (MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(SaveManager.GetEventStateKey(ZoneIndex, EventIndex));
        ExpertModeIsUnlocked = false;

        switch (state)
        {
            case MAP_ELEMENT_STATE.Locked:
                img.sprite = EventContentDisplayerLink.LockSprite;
                break;
            case MAP_ELEMENT_STATE.Unlocked:
                img.sprite = EventContentDisplayerLink.UnlockSprite;
                break;
            case MAP_ELEMENT_STATE.Completed:
                img.sprite = EventContentDisplayerLink.CompletedSprite;
                // Expert mode is offered only in the Completed and FullyCompleted states.
                ExpertModeIsUnlocked = true;
                break;
            case MAP_ELEMENT_STATE.FullyCompleted:
                img.sprite = EventContentDisplayerLink.FullyCompletedSprite;
                ExpertModeIsUnlocked = true;
                break;
            // A saved value outside the four states keeps the prefab sprite and logs the key.
            default:
                Debug.LogWarning("Invalid map event state : " + SaveManager.GetEventStateKey(ZoneIndex, EventIndex));
                break;
        }

        // This key is set before UpdateButtonState, which reads the state again through it.
        EventSaveKeyName = SaveManager.GetEventStateKey(ZoneIndex, EventIndex);
        
        UpdateButtonState();
    }

    void OnValidate()
    {
        // Runs in the editor when the inspector changes, so an EventIndex of 4 names the object
        // Event_4.
        gameObject.name = "Event_" + EventIndex.ToString();
    }
    #endregion

    #region PUBLIC_METHODS
    public string GetBattleName()
    {
        // Zone 2, event 3 gives "a2-f3".
        return string.Format("a{0}-f{1}", ZoneIndex, EventIndex);
    }
    #endregion

    #region EVENT_CALLBACK
    public void OnClic()
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Selection);

        // The chosen zone and event are written to the save on every click, before the panel is
        // filled.
        SaveManager.Instance.SaveValue<int>(SaveManager.MapCurrentZoneIndex, ZoneIndex);
        SaveManager.Instance.SaveValue<int>(SaveManager.MapCurrentEventIndex, EventIndex);

        EventContentDisplayerLink.DisplayEventInformations(this, ZoneIndex, EventIndex, BossSprite, ExpertModeIsUnlocked);
    }
    #endregion

    #region PRIVATE_METHODS
    private void UpdateButtonState()
    {
        Button button_link = GetComponent<Button>();

        // Only Locked disables the button; an unknown value leaves interactable as it was.
        switch ((MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(EventSaveKeyName))
        {
            case MAP_ELEMENT_STATE.Locked:
                button_link.interactable = false;
                break;
            case MAP_ELEMENT_STATE.Unlocked:
                button_link.interactable = true;
                break;
            case MAP_ELEMENT_STATE.Completed:
                button_link.interactable = true;
                break;
            case MAP_ELEMENT_STATE.FullyCompleted:
                button_link.interactable = true;
                break;
        }
    }
    #endregion
}
