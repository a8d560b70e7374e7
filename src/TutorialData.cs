/*
 * Tracks in SaveManager whether each tutorial type has been shown.
 */
using UnityEngine;

[System.Serializable]
public class TutorialData
{
    public TUTORIAL_TYPE Type;
    public string DialogEntryPrefix;

    public bool MustBeDisplay()
    {
        // The saved flag means "already shown". The first call saves true and returns true, and
        // later calls return false.
        if(!SaveManager.Instance.GetSavedBool(SaveManager.GetTutorialKey(Type)))
        {
            SaveManager.Instance.SaveValue(SaveManager.GetTutorialKey(Type) , true);
            return true;
        }
        return false;
    }

    public static void SetTutorialMustBeDisplayed(TUTORIAL_TYPE tutorial_type, bool it_must_be_displayed)
    {
        // Stores the inverse, so passing true clears the flag and the next MustBeDisplay call
        // returns true.
        SaveManager.Instance.SaveValue(SaveManager.GetTutorialKey(tutorial_type), !it_must_be_displayed);
    }
}
