/*
 * Finds the nearest collider under the mouse from the main camera, through a static accessor set
 * in Awake.
 */
using UnityEngine;

public class PickingManager : MonoBehaviour
{
    public static PickingManager Get { get; private set; }

    private void Awake()
    {
        Get = this;
    }

    public GameObject GetPickedGameObject()
    {
        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);

        // RaycastAll returns hits in no set order, so the loop keeps the closest one. With no hit,
        // the result is null.
        RaycastHit[] hits = Physics.RaycastAll(ray, 100f);

        float min_distance = 10000f;
        GameObject result = null;

        foreach (RaycastHit hit in hits)
        {
            if (hit.distance < min_distance)
            {
                result = hit.collider.gameObject;
                min_distance = hit.distance;
            }
        }

        return result;
    }
}
