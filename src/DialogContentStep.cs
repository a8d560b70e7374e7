/*
 * One line of a dialog: who speaks, the posture for each of the three character slots, and the
 * text.
 */
using UnityEngine;

/// <summary>
/// None is -1, so Left, Right and AltRight take the values 0, 1 and 2.
/// </summary>
public enum DIALOG_CONTENT_STEP_SPEAKER { None = -1, Left, Right, AltRight }

[System.Serializable]
public class DialogContentStep
{
    public DIALOG_CONTENT_STEP_SPEAKER Speaker;

    public string LeftPosture;
    public string RightPosture;
    public string AltRightPosture;

    public string DialogText = string.Empty;
}

[System.Serializable]
public class DialogContentStepExtendedList : ExtendedList<DialogContentStep>
{ }
