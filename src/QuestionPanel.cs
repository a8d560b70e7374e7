/*
 * Shows a two-button confirmation dialog for one QUESTION_PANEL_TYPE. Setup activates the panel,
 * looks up the message key for the type in MessageIdTable and sets the localized message and
 * button labels. The left button gets a cancel, no or skip label, and the right one gets yes or
 * ok. The chosen type stays readable in QuestionType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;

/// <summary>
/// Closes the generic EnumDictionary over question types and message keys, marked Serializable so
/// Unity can serialize MessageIdTable.
/// </summary>
[Serializable]
public class DeckQuestionEnumDictionary : EnumDictionary <QUESTION_PANEL_TYPE, string>{}

public class QuestionPanel : MonoBehaviour 
{
    public TMP_Text  MessageText;
    public TMP_Text  LeftButtonText;
    public TMP_Text  RightButtonText;
    public Button   LeftButton;
    
    [HideInInspector]public QUESTION_PANEL_TYPE QuestionType;

    public DeckQuestionEnumDictionary MessageIdTable = new DeckQuestionEnumDictionary();
    
    //------------------
    private void OnValidate()
    {
    }
    
    //---------------
    public void Setup (QUESTION_PANEL_TYPE question_type, bool it_allow_skip_button=false)
    {
        gameObject.SetActive(true);

        QuestionType = question_type;
        // The message key is looked up by the enum's int value rather than by the enum itself.
        MessageText.text = LocalizationManager.GetLocalizedText (MessageIdTable[(int)QuestionType]);
        // The left button is shown again on every call.
        LeftButton.gameObject.SetActive (true);
        // Types without a case here keep the button labels from the previous Setup.
        switch (QuestionType)
        {
            case (QUESTION_PANEL_TYPE.Exit):
                LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_cancel");
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_yes");
                break;
            case (QUESTION_PANEL_TYPE.Save):
                // The skip label exists only for Save; other types ignore it_allow_skip_button.
                if (it_allow_skip_button)
                {
                    LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_skip");
                }
                else
                {
                    LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_no");
                }
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_yes");
                break;
            case (QUESTION_PANEL_TYPE.Clear):
                LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_cancel");
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_yes");
                break;
            case (QUESTION_PANEL_TYPE.Reload):
                LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_cancel");
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_yes");
                break;
            case (QUESTION_PANEL_TYPE.ChangeDeck):
                LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_cancel");
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_yes");
                break;
            case (QUESTION_PANEL_TYPE.Warning):
                LeftButtonText.text = LocalizationManager.GetLocalizedText ("menu_button_cancel");
                RightButtonText.text = LocalizationManager.GetLocalizedText ("menu_ok");
                break;
        }
    }
}
