using System;
using System.Collections.Generic;
using System.Linq;
using SynoNix;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The battle's flow, its combat rules and its end, played through host/.
public class BattleTests
{
	static PlayerInfos User { get { return BattleManager.PlayerInfos; } }
	static PlayerInfos Opponent { get { return BattleManager.OpponentInfos; } }

	// The user's summon phase has begun: the attack button answers the user.
	static bool UserSummons { get { return BattleManager.TurnPlayerType == PLAYER_TYPE.User && HUDAttackButton.Get.OnAttackButtonClicked != null; } }

	// Lets frames pass, clicking through the dialogs shown, until done holds.
	static void Until(Func<bool> done)
	{
		for (int frame = 0; frame < 3000 && !done(); frame++)
		{
			DialogManagerComponent dialog = UnityEngine.Object.FindObjectOfType<DialogManagerComponent>();
			if (dialog != null && dialog.ItIsPlayingDialog && frame % 15 == 0)
			{
				PointerInput.Click(dialog.DialogPanelLink);
			}
			Program.Frames(1);
		}
		Assert.True(done());
	}

	// Runs routines as the game does and lets frames pass until they end.
	static void Run(IEnumerable<Routine> routines)
	{
		bool done = false;
		CoroutineHelper.Get.BeginExecute(routines, (sender, e) => done = true);
		Until(() => done);
	}

	// The default battle in expert mode (no battle dialogs, the tutorials clicked through), up to
	// the user's first summon phase.
	static Commands Battle()
	{
		Commands commands = HostRun.Boot();
		SaveManager.Instance.SaveValue(SaveManager.IsInExpertModeKey, true);
		commands.Play("seed 1\nload 03_Ingame");
		Until(() => UserSummons);
		return commands;
	}

	// A new game's first battle, started from the map, up to the user's first summon phase.
	static Commands FromTheMapToTheUsersPhase()
	{
		Commands commands = HostRun.Boot();
		commands.Play("seed 1\n" + HostRun.StartFirstBattle);
		Until(() => UserSummons);
		return commands;
	}

	// The user drags an affordable minion with no effect from the hand to a slot facing an empty
	// one; it is summoned there and paid.
	static BoardCard Summon(Commands commands)
	{
		int mana = User.CurrentMana;
		BoardCard minion = Board.Get.GetHand(PLAYER_TYPE.User).Cards.OfType<BoardCard>().First(card => card.Mana.CurrentMana <= mana && !card.EventBehaviours.Any());
		int slot = Enumerable.Range(0, 5).First(index => Board.Get.GetBoardCards(PLAYER_TYPE.AI).GetCardAtIndex(index) == null);
		commands.Play("drag " + HostRun.PathOf(minion.ActiveCardMesh.gameObject) + " " + HostRun.Slot("Player", slot + 1) + "\nwait 1");

		Assert.Same(minion, Board.Get.GetBoardCards(PLAYER_TYPE.User).GetCardAtIndex(slot));
		Assert.Equal(mana - minion.Mana.CurrentMana, User.CurrentMana);
		return minion;
	}

	[Fact]
	public void FromTheMapTheUserSummonsByDragAndTheAttackPhaseHitsWhatFacesEachMinion()
	{
		Commands commands = FromTheMapToTheUsersPhase();
		Assert.Equal("Attack", Commands.Find("HUDAttackButton/Attack_button_rig/root_bone/button_bone/ReadyStateText").GetComponent<TMP_Text>().text);

		BoardCards user_board = Board.Get.GetBoardCards(PLAYER_TYPE.User);
		BoardCards opponent_board = Board.Get.GetBoardCards(PLAYER_TYPE.AI);

		// A card dropped on a locked slot goes back to the hand, unpaid.
		int mana = User.CurrentMana;
		BoardCard held = Board.Get.GetHand(PLAYER_TYPE.User).Cards.OfType<BoardCard>().First();
		BoardCardSlot locked = user_board.GetSlotAtIndex(4);
		locked.LockSlotState(true);
		commands.Play("drag " + HostRun.PathOf(held.ActiveCardMesh.gameObject) + " " + HostRun.Slot("Player", 5) + "\nwait 1");
		Assert.NotNull(held.transform.parent.GetComponent<HandSplineFollower>());
		Assert.Null(user_board.GetCardAtIndex(4));
		Assert.Equal(mana, User.CurrentMana);
		locked.LockSlotState(false);

		BoardCard minion = Summon(commands);

		// Each AI minion facing an empty user slot hits the user's hero.
		int expected_user_health = User.CurrentHealth - opponent_board.Cards.Where(card => user_board.GetCardAtIndex(card.BoardCardIndex) == null).Sum(card => card.Attack.CurrentBehaviorData.AttackPoints);
		int expected_opponent_health = Opponent.CurrentHealth - minion.Attack.CurrentBehaviorData.AttackPoints;
		commands.Play("click HUDAttackButton");
		Until(() => BattleManager.TurnPlayerType == PLAYER_TYPE.AI);

		Assert.Equal(expected_opponent_health, Opponent.CurrentHealth);
		Assert.Equal(expected_user_health, User.CurrentHealth);
	}

	[Fact]
	public void ARipostStrikesBackOnlyWhereTheHandicapAllowsIt()
	{
		Battle();
		BoardCard free = HostRun.PutMinion(PLAYER_TYPE.User, "card_006", 2);
		BoardCard paralyzed = HostRun.PutMinion(PLAYER_TYPE.User, "card_006", 3);
		paralyzed.Handicap = Cards.Paralyzed;
		BoardCard frozen = HostRun.PutMinion(PLAYER_TYPE.User, "card_006", 4);
		frozen.Handicap = Cards.Frozen;
		BoardCard[] attackers = { HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 2), HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 3), HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 4) };

		Run(free.Defense.DefendDamage(1, Cards.Physical, attackers[0]));
		Run(paralyzed.Defense.DefendDamage(1, Cards.Physical, attackers[1]));
		Run(frozen.Defense.DefendDamage(1, Cards.Physical, attackers[2]));

		// The 3 attack points of the ripost kill a 2/2 attacker.
		Assert.True(attackers[0].Life.IsDead);
		Assert.False(attackers[1].Life.IsDead);
		Assert.True(attackers[2].Life.IsDead);
	}

	[Fact]
	public void TauntDivineShieldAndShieldTakeTheHitsTheirWay()
	{
		Battle();
		BoardCard taunt = HostRun.PutMinion(PLAYER_TYPE.User, "card_002", 0);
		BoardCard covered = HostRun.PutMinion(PLAYER_TYPE.User, "card_000", 1);
		BoardCard divine = HostRun.PutMinion(PLAYER_TYPE.User, "card_007", 3);
		BoardCard shielded = HostRun.PutMinion(PLAYER_TYPE.User, "card_016", 4);
		BoardCard attacker = HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 2);

		// A taunt 1/4 takes the hit meant for its neighbour.
		Run(covered.Defense.DefendDamage(2, Cards.Physical, attacker));
		Assert.Equal(2, taunt.Life.CurrentHealth);
		Assert.Equal(2, covered.Life.CurrentHealth);

		// A divine shield absorbs the first hit whole, not the second.
		Run(divine.Defense.DefendDamage(1, Cards.Physical, attacker));
		Assert.Equal(2, divine.Life.CurrentHealth);
		Run(divine.Defense.DefendDamage(1, Cards.Physical, attacker));
		Assert.Equal(1, divine.Life.CurrentHealth);

		// A shield of 2 covers a hit of 1, then takes 1 of a hit of 3, health the other 2.
		Run(shielded.Life.TakeDamage(1, Cards.Magic));
		Assert.Equal(1, shielded.Life.CurrentShield);
		Assert.Equal(5, shielded.Life.CurrentHealth);
		Run(shielded.Life.TakeDamage(3, Cards.Magic));
		Assert.Equal(0, shielded.Life.CurrentShield);
		Assert.Equal(3, shielded.Life.CurrentHealth);
	}

	[Fact]
	public void TheAttackPhasePairsFacingSlotsWithInitiativeFirstAndHitsTheHeroWithWindfuryAndPierce()
	{
		Commands commands = Battle();
		int mana = User.CurrentMana;
		BoardCard pierce = HostRun.PutMinion(PLAYER_TYPE.User, "card_009", 1);
		BoardCard first = HostRun.PutMinion(PLAYER_TYPE.User, "card_001", 2);
		BoardCard second = HostRun.PutMinion(PLAYER_TYPE.User, "card_000", 3);
		HostRun.PutMinion(PLAYER_TYPE.User, "card_012", 4);
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_0", 1);
		BoardCard slow = HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 2);
		BoardCard fast = HostRun.PutMinion(PLAYER_TYPE.AI, "card_001", 3);
		CardEffect start_effect = new GameObject("StartEffect").AddComponent<CardEffect>();
		CardEffect end_effect = new GameObject("EndEffect").AddComponent<CardEffect>();
		start_effect.DestroyGameObjectAfterRoutine = end_effect.DestroyGameObjectAfterRoutine = false;
		fast.Attack.AttackCardStartEffect = start_effect;
		fast.Attack.AttackCardEndEffect = end_effect;
		int opponent_health = Opponent.CurrentHealth;

		commands.Play("click HUDAttackButton");
		Until(() => BattleManager.TurnPlayerType == PLAYER_TYPE.AI);

		// An initiative 3/1 kills a 2/2 before it strikes back, on either side.
		Assert.False(first.Life.IsDead);
		Assert.True(slow.Life.IsDead);
		Assert.True(second.Life.IsDead);
		Assert.False(fast.Life.IsDead);
		// A striker plays its own start and end effects, on either side.
		Assert.NotNull(fast.transform.Find("StartEffect(Clone)"));
		Assert.NotNull(fast.transform.Find("EndEffect(Clone)"));
		// A windfury 2 hits the hero facing it twice; a pierce 3 hits it through the minion it kills.
		Assert.False(pierce.Life.IsDead);
		Assert.Equal(opponent_health - 2 * 2 - 3, Opponent.CurrentHealth);

		// The windfury's mana gain at the start of the user's next turn comes on top of the refill.
		Until(() => UserSummons);
		Assert.Equal(mana + User.LevelData.ManaStep + 1, User.CurrentMana);
	}

	[Fact]
	public void ASplashHitsTheNeighboursOfItsTargetWithItsSplashValue()
	{
		Commands commands = Battle();
		HostRun.PutMinion(PLAYER_TYPE.User, "card_008", 3);
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 3);
		BoardCard neighbour = HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 4);

		commands.Play("click HUDAttackButton");
		Until(() => BattleManager.TurnPlayerType == PLAYER_TYPE.AI);

		Assert.Equal(2 - 1, neighbour.Life.CurrentHealth);
	}

	[Fact]
	public void AWinSavesTheProgressionAndUnlocksTheCardADrawIsALossThatSavesNothing()
	{
		Commands commands = FromTheMapToTheUsersPhase();
		Opponent.KillPlayer();
		commands.Play("click HUDAttackButton");
		Until(() => Commands.Find("HUD/HUDManager/Win_popup").activeSelf);
		Until(() => SceneManager.GetActiveScene().name == "01_Map");
		Assert.Equal(MAP_ELEMENT_STATE.Completed, MapProgression.GetEventState(0, 0));
		Assert.Equal(0, SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey("card_012")));

		commands = FromTheMapToTheUsersPhase();
		User.KillPlayer();
		Opponent.KillPlayer();
		commands.Play("click HUDAttackButton");
		Until(() => Commands.Find("HUD/HUDManager/Loose_popup").activeSelf);
		Assert.False(Commands.Find("HUD/HUDManager/Win_popup").activeSelf);
		Until(() => SceneManager.GetActiveScene().name == "01_Map");
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetEventState(0, 0));
		Assert.Equal(-1, SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey("card_012")));
	}

	[Fact]
	public void AnAbortedBattleGoesBackToTheMapAndItsRoutinesEndWithIt()
	{
		Commands commands = FromTheMapToTheUsersPhase();
		commands.Play("click HUD/MenuButton\nclick HUD/ExtraPanel/Abort\nclick HUD/AbortConfirmationPanel/Yes");
		Until(() => SceneManager.GetActiveScene().name == "01_Map");
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetEventState(0, 0));

		commands.Play(HostRun.StartFirstBattle);
		Until(() => SceneManager.GetActiveScene().name == "03_Ingame" && UserSummons);
		Summon(commands);
	}
}
