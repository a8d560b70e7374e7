/*
 * Keeps the orthographic size of every camera under this object in step: reads come from the first
 * camera found, writes go to all.
 */
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
    private Camera[] cameras;
    public float OrthoSize
    {
        get { return cameras[0].orthographicSize; }

        set
        {
            foreach( var cam in cameras)
                cam.orthographicSize = value;
        }
    }

    void Awake()
    {
        cameras = GetComponentsInChildren<Camera>();
    }
}
