/*
 * Drives one clickable zone of the world map. Awake records where the zone's zoom marker sits
 * inside the map as fractions, and Start reads the zone state from the save to tint the button
 * highlight, then hides both panels. Hovering starts a delayed grow of the info panel, which
 * leaving stops and hides. Clicking a zone that is not locked, while no zoom runs, zooms the
 * scroll view onto the marker, swaps to the event panel and disables the zone buttons through Map,
 * whose later re-enable calls BecomeUnselected.
 */
using System.Collections;
using System.Collections.Generic;
//Unity
using UnityEngine;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).
using UnityEngine.EventSystems;
using TMPro;
//Dotween
using DG.Tweening;

public class MapZone : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region INSPECTOR
    [Header("Parameters")]
    public int ZoneIndex;

    [Header("Links")]
    public RectTransform MapRectTransformLink;
    public ScrollRectController ScrollRectControllerLink;
    public GameObject UnlockedPanelObjectLink;
    public GameObject EventPanelObjectLink;
    public Button ZoneButtonLink;

    [Header("Zoom")]
    public RectTransform ZoomGizmoTransform;
    public float PanelDisplaySpeed = 30.0f;
    public float PanelDisplayDelay = 0.33f;
    #endregion

    #region DATA_MEMBERS
    private MAP_ELEMENT_STATE CurrentState;
    private bool ItIsSelected;
    private bool ItHasFocus;
    private float HorizontalFactor;
    private float VerticalFactor;
    private Coroutine PanelFaderCoroutine;
    private Map MapComponentLink;
    private MapSceneManager MapSceneManagerLink;
    private Vector2 DisplaySize;
    private RectTransform PanelRectTransformLink;
    /// <summary>
    /// Static, so one lookup serves every zone. Unity's null check treats a destroyed bank as null,
    /// so a reloaded scene finds the new one.
    /// </summary>
    private static MenuAudioBank MenuAudioBankLink;
    #endregion

    #region MONOBEHAVIOURS
    private void Awake()
    {
        if (MenuAudioBankLink == null)
        {
            MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
        }

        MapSceneManagerLink = GameObject.FindWithTag("MapSceneManager").GetComponent<MapSceneManager>();

        // Example: a map rect 2000 wide with a centred pivot has rect.x of -1000, so a marker at x
        // 500 gives (500 + 1000) / 2000 = 0.75.
        HorizontalFactor = (ZoomGizmoTransform.anchoredPosition.x + Mathf.Abs(MapRectTransformLink.rect.x)) / MapRectTransformLink.rect.width;
        VerticalFactor = (ZoomGizmoTransform.anchoredPosition.y + Mathf.Abs(MapRectTransformLink.rect.y)) / MapRectTransformLink.rect.height;

        ItIsSelected = false;
        PanelFaderCoroutine = null;
        MapComponentLink = GameObject.FindWithTag("MAP").GetComponent<Map>();
        PanelRectTransformLink = UnlockedPanelObjectLink.GetComponent<RectTransform>();
        // The full panel size is captured before Start hides the panel, and OnShowPanel grows back
        // to it.
        DisplaySize = PanelRectTransformLink.sizeDelta;
    }

    private void Start()
    {
        // States other than Locked and FullyCompleted keep the highlight colour set in the
        // inspector.
        CurrentState = (MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(SaveManager.GetZoneStateKey(ZoneIndex));
        if (CurrentState == MAP_ELEMENT_STATE.FullyCompleted)
        {
            ColorBlock new_color_set = ZoneButtonLink.colors;
            new_color_set.highlightedColor = Color.green;
            ZoneButtonLink.colors = new_color_set;
        }
        if (CurrentState == MAP_ELEMENT_STATE.Locked)
        {
            ColorBlock new_color_set = ZoneButtonLink.colors;
            new_color_set.highlightedColor = Color.red;
            ZoneButtonLink.colors = new_color_set;
        }

        UnlockedPanelObjectLink.SetActive(false);
        EventPanelObjectLink.SetActive(false);
    }
    #endregion

    #region PUBLIC_METHODS
    public MAP_ELEMENT_STATE GetZoneState()
    {
        return CurrentState;
    }
    #endregion

    #region EVENTS
    public void OnPointerEnter(PointerEventData eventData)
    {
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Selection);

        // Each enter starts a new run. OnPointerExit stops the tracked run, so leaving within
        // PanelDisplayDelay never shows the panel.
        PanelFaderCoroutine = StartCoroutine(OnShowPanel());
        ItHasFocus = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (CurrentState != MAP_ELEMENT_STATE.Locked && ScrollRectControllerLink.ZoomIsInProgress == false)
        {
            // A marker 400 wide gives 1151 / 400, about 2.88, as the zoom factor.
            float wanted_zoom_factor = 1151.0f / ZoomGizmoTransform.rect.width;

            ItIsSelected = true;
            ScrollRectControllerLink.SetScrolling(HorizontalFactor, VerticalFactor, wanted_zoom_factor);

            UnlockedPanelObjectLink.SetActive(false);
            EventPanelObjectLink.SetActive(true);

            MapComponentLink.SetZonesEnabled(false);

            MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
            MapSceneManagerLink.PlayZoneTutorialIfRequired();
        }
        else
        {
            MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Disabled);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (PanelFaderCoroutine != null)
        {
            StopCoroutine(PanelFaderCoroutine);
            PanelFaderCoroutine = null;
        }

        UnlockedPanelObjectLink.SetActive(false);
        ItHasFocus = false;
    }

    public void BecomeUnselected()
    {
        ItIsSelected = false;
    }
    #endregion

    #region COROUTINES
    IEnumerator OnShowPanel()
    {
        yield return new WaitForSeconds(PanelDisplayDelay);

        float lerp_percent = 0.0f;

        UnlockedPanelObjectLink.SetActive(true);
        PanelRectTransformLink.sizeDelta = Vector2.zero;

        // At 60 frames per second and a speed of 30, each frame adds 0.5, so the panel reaches
        // full size in two frames; the line after the loop snaps it to the exact size.
        while (lerp_percent < 1.0f)
        {
            PanelRectTransformLink.sizeDelta = Vector2.Lerp(Vector2.zero, DisplaySize, lerp_percent);

            lerp_percent += Time.deltaTime * PanelDisplaySpeed;

            yield return 0;
        }

        PanelRectTransformLink.sizeDelta = DisplaySize;
    }
    #endregion
}
