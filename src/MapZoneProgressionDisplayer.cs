//Unity
using UnityEngine;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).
using TMPro;

public class MapZoneProgressionDisplayer : MonoBehaviour
{
    public MapZone MapZoneLink;
    public TextMeshProUGUI ZoneNameTextLink;
    public TextMeshProUGUI ZoneDescriptionTextLink;
    public TextMeshProUGUI PercentTextLink;
    public Image BackgroundDiagramImage;
    public Image PercentDiagramImage;
    public Image LockerImage;

    /// <summary>
    /// Name and description use ids such as "menu_zone_3_name". Locked zones show the lock icon, a
    /// grey half-transparent background and no fill diagram; other zones show the fill set from
    /// their completion.
    /// </summary>
    private void Start()
    {
        ZoneNameTextLink.text = LocalizationManager.GetLocalizedText(
                                                    string.Format("menu_zone_{0}_name", MapZoneLink.ZoneIndex));
        ZoneDescriptionTextLink.text = LocalizationManager.GetLocalizedText(
                                                    string.Format("menu_zone_{0}_description", MapZoneLink.ZoneIndex));

        if (MapZoneLink.GetZoneState() == MAP_ELEMENT_STATE.Locked)
        {
            LockerImage.gameObject.SetActive(true);
            BackgroundDiagramImage.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            PercentDiagramImage.gameObject.SetActive(false);
        }
        else
        {
            LockerImage.gameObject.SetActive(false);
            BackgroundDiagramImage.color = Color.white;
            PercentDiagramImage.gameObject.SetActive(true);
            UpdatePercent();
        }
    }

    /// <summary>
    /// Runs every frame, for locked zones too, so the percent follows MapProgression without any
    /// event.
    /// </summary>
    void LateUpdate()
    {
        UpdatePercent();
    }

    private void UpdatePercent()
    {
        float percent = MapProgression.GetZoneCompletionPercent(MapZoneLink.ZoneIndex);

        // The percent is read as 0 to 100: 45 gives a fill of 0.45 and the text "45 %".
        PercentDiagramImage.fillAmount = percent / 100.0f;
        PercentTextLink.text = string.Format("{0} %", percent);
    }
}
