/*
 * Button handler that asks the SceneLoader-tagged object to load scene 01_Map.
 */
using UnityEngine;

public class GoToMainMenuButton : MonoBehaviour
{
    public void OnButtonClick()
    {
        GameObject.FindWithTag("SceneLoader").GetComponent<SceneLoader>().ChangeScene("01_Map");
    }
}
