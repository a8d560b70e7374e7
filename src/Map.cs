//Unity
using UnityEngine;

public class Map : MonoBehaviour
{
    public ScrollRectController ScrollRectControllerLink;

    private GameObject[] ZoneButtonTable;

    #region MONOBEHAVIOURS
    private void Awake()
    {
        // The tag search runs once and finds only active buttons. The cached array still holds
        // them after SetZonesEnabled(false) deactivates them, which is what lets them be
        // reactivated later.
        ZoneButtonTable = GameObject.FindGameObjectsWithTag("MAP_ZONE_BUTTON");
        MapProgression.RefreshFromSave();
    }
    #endregion
    
    #region PUBLIC_METHODS
    /// <summary>
    /// Enabling also unselects each zone's MapZone and resets the scroll view to the unzoomed map.
    /// </summary>
    public void SetZonesEnabled(bool zones_are_enabled)
    {
        foreach (GameObject current_zone_button in ZoneButtonTable)
        {
            current_zone_button.SetActive(zones_are_enabled);
            
            if (zones_are_enabled == true)
            {
                //Ensure zone is not selected anymore.
                current_zone_button.GetComponentInChildren<MapZone>().BecomeUnselected();
            }
        }

        if (zones_are_enabled == true)
        {
            ScrollRectControllerLink.ResetScrolling();
        }
    }

    public void RefreshCompletion()
    {
        MapProgression.ComputeCompletionPercent();
    }
    #endregion
}
