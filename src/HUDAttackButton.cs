/*
 * A singleton HUD button that calls a parameterless handler on mouse release and switches between
 * animated ready and wait states, each with its own label. Awake registers the instance and caches
 * both labels and the animator from the child rig, so state calls must come after Awake. The
 * isInWaitState flag stops each trigger from firing again while already in that state, but the
 * label text is always updated.
 */
using TMPro;
using UnityEngine;

public class HUDAttackButton : MonoBehaviour
{
	public HUDAttackButton.OnButtonClickedDelegate OnAttackButtonClicked;

	public static HUDAttackButton Get { get; private set; }

	private void Awake()
	{
		HUDAttackButton.Get = this;
		this.readyStateText = base.transform.Find("Attack_button_rig/root_bone/button_bone/ReadyStateText").GetComponent<TextMeshPro>();
		this.waitStateText = base.transform.Find("Attack_button_rig/root_bone/button_bone/WaitStateText").GetComponent<TextMeshPro>();
		this.animator = base.GetComponentInChildren<Animator>();
	}

	public void OnMouseUp()
	{
		// Clicks are ignored while card hover is unavailable or no handler is assigned, so the
		// pass-turn sound plays only when a handler runs.
		if (CardHoverManager.Get.CanShowHover && this.OnAttackButtonClicked != null)
		{
			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.PassTurn);
			this.OnAttackButtonClicked();
		}
	}

	public void GoToWaitState(string text)
	{
		if (!this.isInWaitState)
		{
			this.animator.SetTrigger("GoToWaitState");
			this.isInWaitState = true;
		}
		this.waitStateText.text = text;
	}

	public void GoToReadyState(string text)
	{
		if (this.isInWaitState)
		{
			this.animator.SetTrigger("GoToReadyState");
			this.isInWaitState = false;
		}
		this.readyStateText.text = text;
	}

	private TextMeshPro readyStateText;

	private TextMeshPro waitStateText;

	private Animator animator;

	/// <summary>
	/// Starts true, so an early GoToWaitState fires no trigger but the first GoToReadyState does.
	/// </summary>
	private bool isInWaitState = true;

	public delegate void OnButtonClickedDelegate();
}
