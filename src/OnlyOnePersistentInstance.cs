/*
 * Keeps one object per tag across scene loads; a copy that finds another object with its tag
 * destroys itself.
 */
using UnityEngine;

using SynoNix;

public class OnlyOnePersistentInstance : MonoBehaviour
{
	void Awake()
	{
		GameObject[] similar_objects = GameObject.FindGameObjectsWithTag(gameObject.tag);
		if (similar_objects.Length > 1)
		{												
			DestroyImmediate(gameObject);												
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
