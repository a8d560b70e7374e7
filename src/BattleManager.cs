/*
 * Runs one battle from setup to exit. Start finds the audio manager and the audio bank, builds
 * both players' info objects and the board from GameManager.BattleData or from inspector defaults,
 * then hands GameLoopRoutine to CoroutineHelper and disables itself. The loop plays optional intro
 * dialog and tutorials and a draft, then alternates AI and user turns until a player loses or a
 * debug end is set. Finally it fires the game-over events, and on a win it unlocks a card and
 * records map progress. Static fields expose the singleton, the player infos and the audio bank to
 * other code.
 */
using System.Collections.Generic;
using UnityEngine;
using SynoNix;
using UnityEngine.UI;

/// <summary>
/// Manages the battle lifecycle.
/// Load battle data and control the game flow.
/// </summary>
public class BattleManager : MonoBehaviour
{
	#region Non serialized data

	/// <summary>
	/// Singleton set in Awake; the last BattleManager to wake overwrites it.
	/// </summary>
	public static BattleManager Get { get; private set; }

	public bool IsFirstTurn { get; private set; }

	public static PLAYER_TYPE TurnPlayerType;

	public bool AutoSkipIsEnabled { get; private set; }

	public static PlayerInfos PlayerInfos;

	public static PlayerInfos OpponentInfos;

	public static IngameAudioBank IngameAudioBankLink;

	public BattlePhase CurrentPhase { get; set; }

	public bool GameIsOver
	{
		get
		{
			// Depends on both static infos, which exist only after InitializeBattle has run in
			// Start.
			return PlayerInfos.HasLost || OpponentInfos.HasLost;
		}
	}

	public delegate void OnGameIsOverDelegate();
	public OnGameIsOverDelegate OnGameIsOver;

	public delegate void OnGameOverEndDelegate();
	public OnGameOverEndDelegate OnGameOverEnd;


	public delegate void OnStartCardUnlockDelegate(string card_name);
	public OnStartCardUnlockDelegate OnStartCardUnlock;

	public delegate void OnEndCardUnlockDelegate();
	public OnEndCardUnlockDelegate OnEndCardUnlock;

	#endregion

	#region Serialized data

	[Header("Power values :")]
	public int LowPowerValue = 10;
	public int MidPowerValue = 45;
	public int HighPowerValue = 85;
	public int MaximumPowerValue = 100;

	[HideInInspector]
	public CardPatternSelector PatternSelector = new CardPatternSelector();

	public Texture2D TargetCursor;

	public IngameHudAndDialogController HudComponentLink;

	public GameObject OpponentDeckGO;
	public GameObject OpponentDeckVisualPart1;
	public GameObject OpponentDeckVisualPart2;

	public GameObject PlayerDeckGO;
	public GameObject PlayerDeckVisualPart1;
	public GameObject PlayerDeckVisualPart2;

	#region DEBUG

	public bool DebugGameWon = false;
	public bool IsDebugEndCalled = false;

	#endregion

	#endregion

	#region Control Points method

	void Awake()
	{
		Get = this;

		CurrentPhase = BattlePhase.Init;
	}

	void Start()
	{
		AudioManager audio = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		audio.StopAllMusic();
		IngameAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<IngameAudioBank>();

		InitializeBattle();
		AutoSkipIsEnabled = CheatManager.Instance.AutoSkip;

		CoroutineHelper.Get.BeginExecute(GameLoopRoutine());

		enabled = false;
	}

	public PlayerInfos GetPlayerInfos(PLAYER_TYPE player_type)
	{
		switch (player_type)
		{
			case PLAYER_TYPE.User:
				return PlayerInfos;
			case PLAYER_TYPE.AI:
			// Any value other than User, including AI, maps to the opponent.
			default:
				return OpponentInfos;
		}
	}
	public PlayerInfos GetOtherPlayerInfos(PLAYER_TYPE player_type)
	{
		return GetPlayerInfos(player_type.GetOtherType());
	}

	public void SetCursorNeedTarget()
	{
		Cursor.SetCursor(TargetCursor, Vector2.zero, CursorMode.Auto);

		// The menu button is blocked while a target is being picked and is re-enabled by
		// SetCursorDefault.
		MenuButtonLink.interactable = false;
	}

	public void SetCursorDefault()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

		MenuButtonLink.interactable = true;
	}

	public void DisableDeckGO(PLAYER_TYPE player)
	{
		if (player == PLAYER_TYPE.AI)
		{
			OpponentDeckGO.SetActive(false);
			OpponentDeckVisualPart1.SetActive(false);
			OpponentDeckVisualPart2.SetActive(false);

		}
		else
		{
			PlayerDeckGO.SetActive(false);
			PlayerDeckVisualPart1.SetActive(false);
			PlayerDeckVisualPart2.SetActive(false);
		}
	}

	#endregion

	#region Plublic methods

	public bool IsTutorialPlaying()
	{
		return HudComponentLink.DialogManagerComponentLink.ItIsPlayingDialog;
	}

	public void ToggleAutoSkip()
	{
		AutoSkipIsEnabled = !AutoSkipIsEnabled;
	}

	/// <summary>
	/// Returns whether dialog was started, so callers know whether to wait on IsTutorialPlaying.
	/// </summary>
	public bool PlayTutorialIfRequired(TutorialData tutorial_data)
	{
		if (tutorial_data.MustBeDisplay())
		{
			HudComponentLink.DialogManagerComponentLink.PlayDialogFromLocalizationPrefix(tutorial_data.DialogEntryPrefix, true);
			return true;
		}
		return false;
	}

    #endregion

    #region Inspector data

    [Header("Default DEBUG values:")]
    public BattleData BattleData;
    public GameObject DefaultPlayerInfosPrefab;
    public GameObject DefaultOpponentInfosPrefab;
    public Button MenuButtonLink;

    [Header("Tutorials")]
    public TutorialData TutorialStep1;
    public TutorialData TutorialStep2;
    public TutorialData TutorialStep2b;
    public TutorialData TutorialStep3;
    public TutorialData TutorialStep4;

    #endregion

    #region Privates
    private void InitializeBattle()
    {
        if (GameManager.BattleData != null)
        {
            BattleData = GameManager.BattleData;
            // The prefabs are instantiated fresh for each battle and stored in the static fields.
            PlayerInfos = GameObject.Instantiate<GameObject>(GameManager.BattleData.PlayerInfosPrefab).GetComponent<PlayerInfos>();
            OpponentInfos = GameObject.Instantiate<GameObject>(GameManager.BattleData.OpponentInfosPrefab).GetComponent<PlayerInfos>();
        }
        else
        {
            PlayerInfos = GameObject.Instantiate<GameObject>(DefaultPlayerInfosPrefab).GetComponent<PlayerInfos>();
            OpponentInfos = GameObject.Instantiate<GameObject>(DefaultOpponentInfosPrefab).GetComponent<PlayerInfos>();
        }
        
        // With no GameManager data the inspector BattleData is used; setup throws only if that is
        // also null, after the default infos have already been instantiated.
        if (BattleData == null)
        {
            throw new System.InvalidOperationException("GameManager.BattleData must be set.");
        }
        // The player's deck is reloaded from the file chosen by the saved deck index, and the
        // opponent uses its pattern deck file.
        BattleData.PlayerDeckCardData = ScriptableObject.CreateInstance<DeckCardsData>();
        DeckCardsData.LoadPlayerDeckFromFile(SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey), out BattleData.PlayerDeckCardData);
        CardPatternDeck.LoadCardPatternDeckFromFile(BattleData.OpponentCardPatternDeckFilename.GetResourceFilename(), false, out BattleData.OpponentCardPatternDeck);

        OptionsManager.Instance.SetCurrentOptions(BattleData.BattleOptions);
        PlayerInfos.Initialize(PLAYER_TYPE.User);
        OpponentInfos.Initialize(PLAYER_TYPE.AI);
        // Initiliaze everything with options
        Board.Get.Initialize(BattleData, PlayerInfos.CurrentLevelData, OpponentInfos.CurrentLevelData);
    }

	private bool IsGameStoppedOrFinish()
	{
		if (!GameIsOver && !IsDebugEndCalled)
		{
			return false;
		}
		return true;
	}

    #endregion

    #region Routines

    // The whole game loop is theire.
    private IEnumerator<Routine> GameLoopRoutine()
	{
		AudioManager audio = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();

        // A half-second pause comes before anything starts; then card usage tracking is reset for
        // this battle.
        yield return new WaitRoutine(.5f);

		CardConditionChecker.CardUsage.Reset();

		IsFirstTurn = true;

		// The intro dialog is skipped in expert mode or with the no-dialog cheat, and in-game
		// music is started here only on that skip path.
		if (!SaveManager.Instance.GetSavedBool(SaveManager.IsInExpertModeKey) && !SaveManager.Instance.GetSavedCheatBool(SaveManager.CheatNoIngameDialog))
		{
			CurrentPhase = BattlePhase.StartupSequence;

			HudComponentLink.PlayIntroductionSequence();

			while (!HudComponentLink.HasFinishedDialogSequence())
			{
				yield return new WaitRoutine(0.0f);
			}
		}
		else
		{
			audio.StartMusic(AUDIO_MUSIC_TYPE.Ingame);
		}

		// Each tutorial step waits a frame at a time until its dialog ends before play continues.
		if (PlayTutorialIfRequired(TutorialStep1))
		{
			while (IsTutorialPlaying())
			{
				yield return new WaitRoutine(0.0f);
			}
		}

		CurrentPhase = BattlePhase.Draft;

        IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.BattleStart);

		// Start by drawing cards
		yield return new InitialDraftRoutine();

		// The AI always takes the first turn, and IsFirstTurn stays true through both opening
		// turns.
		yield return new PlayerTurnRoutine(PLAYER_TYPE.AI);

		if (PlayTutorialIfRequired(TutorialStep2))
		{
			while (IsTutorialPlaying())
			{
				yield return new WaitRoutine(0.0f);
			}
		}

		yield return new PlayerTurnRoutine(PLAYER_TYPE.User);

		IsFirstTurn = false;


		while (!IsGameStoppedOrFinish())
		{
			yield return new PlayerTurnRoutine(PLAYER_TYPE.AI);

			// Checked again after the AI turn so that no user turn is played once the game has
			// ended.
			if (IsGameStoppedOrFinish())
			{
				break;
			}

			// At most one of steps 3 and 4 plays per round, with step 3 taking priority.
			if (PlayTutorialIfRequired(TutorialStep3))
			{
				while (IsTutorialPlaying())
				{
					yield return new WaitRoutine(0.0f);
				}
			}
			else if (PlayTutorialIfRequired(TutorialStep4))
			{
				while (IsTutorialPlaying())
				{
					yield return new WaitRoutine(0.0f);
				}
			}

			yield return new PlayerTurnRoutine(PLAYER_TYPE.User);
		}

		// The game-over handler gets 0.5 s before and 3 s after it fires; with no subscriber both
		// waits are skipped.
		if (OnGameIsOver != null)
		{
			yield return new WaitRoutine(0.5f);
			OnGameIsOver();
			yield return new WaitRoutine(3.0f);
		}
		if (OnGameOverEnd != null)
		{
			OnGameOverEnd();
		}

		// Rewards apply only when the user has not lost.
		if (!PlayerInfos.HasLost)
		{
			int zone_index = SaveManager.Instance.GetSavedInt(SaveManager.MapCurrentZoneIndex);
			int event_index = SaveManager.Instance.GetSavedInt(SaveManager.MapCurrentEventIndex);
			// A status of -1 for the unlock card triggers the unlock sequence; otherwise it is
			// skipped and only map progress is saved.
			if (SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey(BattleData.CardToUnlockName)) == -1)
			{
				// Winning the first event of the first zone also flags the one-card-unlocked
				// tutorial.
				if (zone_index == 0 && event_index == 0)
				{
					TutorialData.SetTutorialMustBeDisplayed(TUTORIAL_TYPE.OneCardUnlocked, true);
				}
				CurrentPhase = BattlePhase.CardUnlockSequence;
				if (OnStartCardUnlock != null)
				{
					OnStartCardUnlock(BattleData.CardToUnlockName);
				}
				yield return new WaitRoutine(3.0f);
				if (OnEndCardUnlock != null)
				{
					OnEndCardUnlock();
				}
			}

			// Map progress records the expert-mode flag along with the zone and the event.
			MapProgression.SetEventCompleted(zone_index, event_index, SaveManager.Instance.GetSavedBool(SaveManager.IsInExpertModeKey));
		}

		// Same skip rule as the intro: the end dialog plays only outside expert mode and without
		// the no-dialog cheat.
		if (!SaveManager.Instance.GetSavedBool(SaveManager.IsInExpertModeKey) && !SaveManager.Instance.GetSavedCheatBool(SaveManager.CheatNoIngameDialog))
		{
			CurrentPhase = BattlePhase.EndupSequence;

			HudComponentLink.PlayEndSequence(!PlayerInfos.HasLost);

			while (!HudComponentLink.HasFinishedDialogSequence())
			{
				yield return new WaitRoutine(0.0f);
			}
		}

		// Music stops before the HUD exits the battle, and the HUD is told whether the user won.
		audio.StopAllMusic();
		HudComponentLink.OnExitBattle(!PlayerInfos.HasLost);
	}
    #endregion
}
