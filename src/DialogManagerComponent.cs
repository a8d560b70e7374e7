using System.Collections.Generic;
//Unity
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays dialogs built from localization entries: one step at a time in the dialog panel, with the
/// speaker's name and colours, the text revealed at the speaker's speed, and a click to go on.
/// Should sit on an object that stays active, not on the panel it hides.
/// </summary>
public class DialogManagerComponent : MonoBehaviour
{
	// Every dialog entry key starts with it: "dialog_{context}_{step}_{side}_{left}_{right}_{altright}".
	public const string DialogEntryPrefix = "dialog_";

	public GameObject DialogPanelLink;
	public TextMeshProUGUI DialogTextLink;
	public TextMeshProUGUI CharacterNameTextLink;
	public Image BubbleImageLink;

	/// <summary>
	/// Read when the last queued dialog ends: true hides the panel, false leaves it shown.
	/// </summary>
	public bool ItMustHideWhenCompleted = true;

	public bool ItIsPlayingDialog { get { return DialogQueue.Count > 0; } }

	private List<DialogDescription> DialogQueue = new List<DialogDescription>();
	private int CurrentStepIndex = 0;
	private string CurrentStepText = string.Empty;
	private float CurrentTextSpeed = 0.0f;
	private float ElapsedRevealTime = 0.0f;
	private int VisibleCharacterCount = 0;
	private DialogCharacterParametersLibrary CharacterParametersLibrary;

	#region MONOBEHAVIOURS
	void Awake()
	{
		CharacterParametersLibrary = ScriptableObject.CreateInstance<DialogCharacterParametersLibrary>();
		CharacterParametersLibrary.Load();

		// Hidden in Awake so a dialog played from another Start stays shown.
		DialogPanelLink.SetActive(false);
	}

	void Update()
	{
		// One more character every TextSpeed seconds.
		if (ItIsPlayingDialog && VisibleCharacterCount < CurrentStepText.Length)
		{
			ElapsedRevealTime += Time.deltaTime;
			while (ElapsedRevealTime >= CurrentTextSpeed && VisibleCharacterCount < CurrentStepText.Length)
			{
				ElapsedRevealTime -= CurrentTextSpeed;
				VisibleCharacterCount++;
			}
			DialogTextLink.text = CurrentStepText.Substring(0, VisibleCharacterCount);
		}
	}
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Every dialog entry key of the localization index, in index order.
	/// </summary>
	public static void LoadLocalizationData(out List<string> localization_entry_table)
	{
		if (LocalizationManager.ItIsInitialized == false)
		{
			LocalizationManager.Setup();
		}
		LocalizationManager.GetTextIndexesStartingWith(DialogEntryPrefix, out localization_entry_table);
	}

	/// <summary>
	/// Makes one dialog of every dialog entry starting with the prefix. Queued behind the playing
	/// ones, or, when not queued, replacing them. Nothing plays when no entry matches.
	/// </summary>
	public void PlayDialogFromLocalizationPrefix(string localization_prefix, bool it_must_be_queued = true)
	{
		List<string> entry_table;
		LoadLocalizationData(out entry_table);
		entry_table.RemoveAll(entry => !entry.StartsWith(localization_prefix));
		if (entry_table.Count == 0)
		{
			return;
		}

		DialogDescription dialog_description;
		DialogDescription.CreateFromLocalizationEntryTable(entry_table, out dialog_description);

		if (!it_must_be_queued)
		{
			DialogQueue.Clear();
		}
		DialogQueue.Add(dialog_description);

		if (DialogQueue.Count == 1)
		{
			CurrentStepIndex = 0;
			ShowCurrentStep();
		}
	}

	/// <summary>
	/// Bound to the dialog panel's button: shows the whole step text if still revealing, else goes
	/// to the next step, the next queued dialog, or ends.
	/// </summary>
	public void OnDialogClick()
	{
		if (!ItIsPlayingDialog)
		{
			return;
		}

		if (VisibleCharacterCount < CurrentStepText.Length)
		{
			VisibleCharacterCount = CurrentStepText.Length;
			DialogTextLink.text = CurrentStepText;
			return;
		}

		CurrentStepIndex++;
		if (CurrentStepIndex >= DialogQueue[0].ContentStepTable.Count())
		{
			DialogQueue.RemoveAt(0);
			CurrentStepIndex = 0;
		}

		if (ItIsPlayingDialog)
		{
			ShowCurrentStep();
		}
		else if (ItMustHideWhenCompleted)
		{
			DialogPanelLink.SetActive(false);
		}
	}
	#endregion

	#region PRIVATE_METHODS
	private void ShowCurrentStep()
	{
		DialogDescription dialog_description = DialogQueue[0];
		DialogContentStep current_step = dialog_description.ContentStepTable[CurrentStepIndex];

		string character_name;
		switch (current_step.Speaker)
		{
			case DIALOG_CONTENT_STEP_SPEAKER.Right:
				character_name = dialog_description.RightCharacterName;
				break;
			case DIALOG_CONTENT_STEP_SPEAKER.AltRight:
				character_name = dialog_description.AltRightCharacterName;
				break;
			default:
				character_name = dialog_description.LeftCharacterName;
				break;
		}
		DialogCharacterParameters character_parameters = CharacterParametersLibrary.GetParameters(character_name);

		DialogPanelLink.SetActive(true);
		CharacterNameTextLink.text = character_name;
		BubbleImageLink.color = character_parameters.BubbleColor;
		DialogTextLink.color = character_parameters.TextColor;

		CurrentStepText = dialog_description.ItUseLocalization ? LocalizationManager.GetLocalizedText(current_step.DialogText) : current_step.DialogText;
		CurrentTextSpeed = character_parameters.TextSpeed;
		ElapsedRevealTime = 0.0f;
		VisibleCharacterCount = 0;
		DialogTextLink.text = string.Empty;
	}
	#endregion
}
