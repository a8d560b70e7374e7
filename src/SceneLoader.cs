using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the persistent object tagged "SceneLoader"; every scene change goes through it.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public void ChangeScene(string scene_name)
	{
		SceneManager.LoadScene(scene_name);
	}
}
