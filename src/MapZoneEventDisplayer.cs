//Unity
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).

/// <summary>
/// The zoomed view of one zone; a click on it leaves the zoom and brings back the map's zone
/// buttons.
/// </summary>
public class MapZoneEventDisplayer : MonoBehaviour, IPointerClickHandler
{
    #region INSPECTOR
    public MapZone MapZoneLink;
    public ScrollRectController ScrollRectControllerLink;
    public MapZoneEventContentDisplayer EventContentDisplayerLink;
    public Image ZoomedImage;
    #endregion

    #region DATA_MEMBERS
    private Map MapComponentLink;
    private static MenuAudioBank MenuAudioBankLink;
    #endregion

    #region MONOBEHAVIOURS
    void Awake()
    {
        MapComponentLink = GameObject.FindWithTag("MAP").GetComponent<Map>();

        if (MenuAudioBankLink == null)
        {
            MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
        }
    }

    public void Start()
    {
        // The zone's state is set in MapZone.Start, so the green tint matches the save only if
        // that Start has already run.
        if (MapZoneLink.GetZoneState() == MAP_ELEMENT_STATE.FullyCompleted)
        {
            ZoomedImage.color = Color.green;
        }
        else
        {
            ZoomedImage.color = Color.white;
        }
        EventContentDisplayerLink.Hide();
    }
    #endregion

    #region EVENTS
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks during a zoom are ignored. Otherwise SetZonesEnabled(true) unselects the zones
        // and resets scrolling before this view deactivates itself.
        if (ScrollRectControllerLink.ZoomIsInProgress == false)
        {
            EventContentDisplayerLink.Hide();

            MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);

            MapComponentLink.SetZonesEnabled(true);
            this.gameObject.SetActive(false);
        }
    }
    #endregion
}
