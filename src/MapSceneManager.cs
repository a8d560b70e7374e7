//Unity
using UnityEngine;

public class MapSceneManager : MonoBehaviour
{
    public DialogManagerComponent DialogManagerLink;
    public TutorialData IntroductionTutorialData;
    public TutorialData ZoneTutorialData;
    public TutorialData NewCardsUnlockedTutorialData;
    public TutorialData OneCardUnlockedTutorialData;

    private MenuAudioBank MenuAudioBankLink;

    #region MONOBEHAVIOURS
    /// <summary>
    /// Plays at most one dialog, in priority order: introduction, then new cards, then one card.
    /// The two unlock tutorials are cleared right after playing, while the introduction flag is
    /// left as it is here. When no dialog plays, the start sound plays instead.
    /// </summary>
    void Start()
    {
        // FindWithTag returns null when no object carries the AudioBank tag, so the bank must
        // exist before this Start runs.
        MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();

        if (IntroductionTutorialData.MustBeDisplay())
        {
            DialogManagerLink.PlayDialogFromLocalizationPrefix(IntroductionTutorialData.DialogEntryPrefix, false);
        }
        else if (NewCardsUnlockedTutorialData.MustBeDisplay())
        {
            DialogManagerLink.PlayDialogFromLocalizationPrefix(NewCardsUnlockedTutorialData.DialogEntryPrefix, false);
            TutorialData.SetTutorialMustBeDisplayed(NewCardsUnlockedTutorialData.Type, false);
        }
        else if (OneCardUnlockedTutorialData.MustBeDisplay())
        {
            DialogManagerLink.PlayDialogFromLocalizationPrefix(OneCardUnlockedTutorialData.DialogEntryPrefix, false);
            TutorialData.SetTutorialMustBeDisplayed(OneCardUnlockedTutorialData.Type, false);
        }
        else
        {
            MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Start);
        }
    }
    #endregion

    #region PUBLIC_METHODS
    //This method is called when an unlocked zone is clicked.
    public void PlayZoneTutorialIfRequired()
    {
        // This method leaves the zone tutorial flag as it is, so whether it plays on the next zone
        // click depends only on MustBeDisplay.
        if (ZoneTutorialData.MustBeDisplay())
        {
            DialogManagerLink.PlayDialogFromLocalizationPrefix(ZoneTutorialData.DialogEntryPrefix, true);
        }
    }
    #endregion
}
