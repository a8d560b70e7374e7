/*
 * Singleton holding debug toggles for drafting, initial placement, opponent deck order, effects,
 * auto-skip and audio. Awake sets every one to false, so values set in the Inspector are
 * overwritten when the object wakes.
 */
using UnityEngine;
using SynoNix;

public class CheatManager : Singleton<CheatManager>
{
	public bool FastDraft;
	public bool FastInitialCardPlacement;
	public bool ReverseOpponentDeck;
	public bool NoEffect;
	public bool AutoSkip;
	public bool NoAudio;

	public override void Awake()
	{
		FastDraft = false;
		FastInitialCardPlacement = false;
		ReverseOpponentDeck = false;
		NoEffect = false;
		AutoSkip = false;
		NoAudio = false;
	}

	void Update()
	{
	}
}
