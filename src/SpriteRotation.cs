/*
 * Spins the object about RotationAxis in its own space at RotationSpeed degrees per second while
 * it is enabled; OnEnable starts the loop and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SynoNix;

public class SpriteRotation : MonoBehaviour
{
    public float RotationSpeed = -60f;
    public Vector3 RotationAxis = Vector3.forward;
    
    private Coroutine UpdateSpriteCoroutine;

    void OnEnable()
    {
        UpdateSpriteCoroutine = StartCoroutine("UpdateSprite");
    }
    
    void OnDisable()
    {
        if (UpdateSpriteCoroutine != null)
        {
            StopCoroutine(UpdateSpriteCoroutine);
        }
    }
    
    IEnumerator UpdateSprite()
    {
        while(true)
        {
			// Multiplying by Time.deltaTime keeps the speed independent of frame rate; the default
			// -60 gives one full turn every six seconds.
			transform.Rotate(RotationAxis, RotationSpeed * Time.deltaTime);

            yield return null;
        }
    }

}
