/*
 * Spins the object around its Z axis at SpeedValue degrees per second.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour
{
    public float SpeedValue = 1.0f;

    private void Update()
    {
        transform.Rotate(new Vector3(0, 0, SpeedValue) * Time.deltaTime);
    }
}
