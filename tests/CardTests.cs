/*
 * Plays cards in the default battle the way the user does: Battle boots in expert mode with every
 * tutorial off, loads the battle scene, waits for the user's first summon phase and adds mana.
 * Play then spawns the named card into the hand through the same routine a draw uses and drags it
 * onto a slot or hero path, and later clicks, hovers or clicks on the attack button drive what
 * follows. Run pushes routines through CoroutineHelper and steps frames until they finish. OnBoard
 * takes the same 1-based slot numbers HostRun.Slot uses. The last tests only boot and inspect a
 * card built from its data and the generated card face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoNix;
using UnityEngine;
using Xunit;

// Card behaviours in a battle: the user's first summon phase of the default battle, cards put in
// the hand as a draw does, and played with the user's drags and clicks.
public class CardTests
{
	static PlayerInfos User { get { return BattleManager.Get.GetPlayerInfos(PLAYER_TYPE.User); } }
	static PlayerInfos Opponent { get { return BattleManager.Get.GetPlayerInfos(PLAYER_TYPE.AI); } }

	// Boots into the user's first summon phase (the opponent has put a minion in its first slot)
	// and gives the user MANA more mana.
	static Commands Battle(int mana)
	{
		Commands commands = HostRun.Boot();
		SaveManager.Instance.SaveValue(SaveManager.IsInExpertModeKey, true);
		// Turned off for every type because the wait below is fixed and nothing clicks through
		// dialogs.
		foreach (TUTORIAL_TYPE type in Enum.GetValues(typeof(TUTORIAL_TYPE)))
		{
			TutorialData.SetTutorialMustBeDisplayed(type, false);
		}
		// A fixed 12-second wait rather than polling; the two asserts after it check it was long
		// enough to reach the user's summon phase.
		commands.Play("seed 1\nload 03_Ingame\nwait 12");
		Assert.Equal(PLAYER_TYPE.User, BattleManager.TurnPlayerType);
		Assert.Equal(BattlePhase.PlayerSummon, BattleManager.Get.CurrentPhase);
		// AddMana yields routines, so it only takes effect once Run has driven them to the end.
		Run(User.AddMana(mana));
		return commands;
	}

	// Puts the card in the user's hand as a draw does, then drags it onto the target.
	static void Play(Commands commands, string card_name, string target, float wait = 1)
	{
		Run(new Routine[] { new SpawnSpecificCardRoutine(Board.Get.GetDeck(PLAYER_TYPE.User), card_name) });
		// Last picks the newly spawned copy when the hand already holds a card of that name.
		Card card = Board.Get.GetHand(PLAYER_TYPE.User).Cards.Last(c => c.CardData.Name == card_name);
		// The default 1-second wait suits a plain summon; callers pass 2 where an effect has to
		// play out first.
		commands.Play("drag " + HostRun.PathOf(card.ActiveCardMesh.gameObject) + " " + target + "\nwait " + wait);
	}

	// Runs routines as the game does and lets frames pass until they end.
	static void Run(IEnumerable<Routine> routines)
	{
		bool done = false;
		CoroutineHelper.Get.BeginExecute(routines, (sender, e) => done = true);
		// The 600-frame cap keeps a stuck routine from hanging the test; the assert below then
		// fails.
		for (int frame = 0; !done && frame < 600; frame++)
		{
			Program.Frames(1);
		}
		Assert.True(done);
	}

	static BoardCard OnBoard(PLAYER_TYPE player, int index)
	{
		// Slot numbers here are 1-based, the board's indices 0-based: OnBoard(User, 2) reads index
		// 1.
		return Board.Get.GetBoardCards(player).GetCardAtIndex(index - 1);
	}

	[Fact]
	public void ABattlecryDealsItsDamageToTheTargetTheUserPicks()
	{
		Commands commands = Battle(2);
		BoardCard enemy = OnBoard(PLAYER_TYPE.AI, 1);
		int health = enemy.Life.CurrentHealth;

		Play(commands, "card_003", HostRun.Slot("Player", 2));
		// Clicking the opponent's slot 1 is the target pick that the battlecry waits for after the
		// drop.
		commands.Play("click " + HostRun.Slot("Opponent", 1) + "\nwait 1");

		Assert.Equal("card_003", OnBoard(PLAYER_TYPE.User, 2).CardData.Name);
		// The battlecry deals 1 to the picked minion; the opponent's hero stays at 20 and its
		// indicator is hidden.
		Assert.Equal(health - 1, enemy.Life.CurrentHealth);
		Assert.Equal(20, Opponent.CurrentHealth);
		Assert.False(Commands.Find("Board/Opponent/Hero/HeroIndicator").activeSelf);
	}

	[Fact]
	public void ADestroyedMinionsDeathrattleDrawsACardForItsOwner()
	{
		Commands commands = Battle(6);

		Play(commands, "card_005", HostRun.Slot("Player", 2));
		// Dropping card_020 on the user's own card_005 destroys it, and the deathrattle's draw is
		// why the hand counts 6.
		Play(commands, "card_020", HostRun.Slot("Player", 2), 2);

		Assert.Null(OnBoard(PLAYER_TYPE.User, 2));
		Assert.Equal(6, Board.Get.GetHand(PLAYER_TYPE.User).CardsInHand);

		// An enemy's deathrattle in the user's turn draws for the enemy.
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_005", 2);
		int enemy_hand = Board.Get.GetHand(PLAYER_TYPE.AI).CardsInHand;
		Run(User.AddMana(5));
		Play(commands, "card_020", HostRun.Slot("Opponent", 3), 2);

		Assert.Null(OnBoard(PLAYER_TYPE.AI, 3));
		Assert.Equal(enemy_hand + 1, Board.Get.GetHand(PLAYER_TYPE.AI).CardsInHand);
		// The enemy's deathrattle drew for the enemy, so the user's hand is still 6.
		Assert.Equal(6, Board.Get.GetHand(PLAYER_TYPE.User).CardsInHand);
	}

	[Fact]
	public void ABattlecryHealsTheOwnersHero()
	{
		Commands commands = Battle(3);
		Run(User.TakeDamage(5, Cards.Physical));

		Play(commands, "card_004", HostRun.Slot("Player", 1), 2);

		// The hero fell from 20 to 15, so the heal is 3.
		Assert.Equal(18, User.CurrentHealth);
	}

	[Fact]
	public void AnEquipmentCardAddsManaToItsHero()
	{
		Commands commands = Battle(0);
		int mana = User.CurrentMana;

		Play(commands, "card_010", "Board/Player/Hero", 2);

		// Worked through: card_010 costs 1 and its equipment gives 2, so mana ends 1 higher than
		// before.
		Assert.Equal(mana - 1 + 2, User.CurrentMana);
		Assert.DoesNotContain(Board.Get.GetHand(PLAYER_TYPE.User).Cards, card => card.CardData.Name == "card_010");
	}

	[Fact]
	public void EquipmentCardsRunTheirBehaviourOnATargetOrGiveItToAMinion()
	{
		Commands commands = Battle(6);

		Play(commands, "card_011", "Board/Opponent/Hero", 2);
		Play(commands, "card_000", HostRun.Slot("Player", 1));
		Play(commands, "card_022", HostRun.Slot("Player", 1));

		// card_011's behaviour hit the opponent's hero for 3, from 20 to 17.
		Assert.Equal(17, Opponent.CurrentHealth);
		CardEventBehaviourDamage given = OnBoard(PLAYER_TYPE.User, 1).GetComponent<CardEventBehaviourDamage>();
		Assert.Equal(CardEventBehaviourType.BattlePhaseEnd, given.GetEvent());
		Assert.Contains(given, OnBoard(PLAYER_TYPE.User, 1).EventBehaviours);
		// The expected 3 is the 2 at the start of the phase plus the 6 given, less the three costs
		// as the test counts them.
		Assert.Equal(2 + 6 - 2 - 1 - 2, User.CurrentMana);
	}

	[Fact]
	public void ALocationCardStaysOnTheBoardAndHealsItsOwnerEachTurn()
	{
		Commands commands = Battle(2);
		Run(User.TakeDamage(5, Cards.Physical));

		Play(commands, "card_024", "Board/Player/Hero");
		Assert.Equal("card_024", Board.Get.LocationCardSlot.LocationCard.CardData.Name);
		// A click on it does not pick it up again.
		commands.Play("click " + HostRun.PathOf(Board.Get.LocationCardSlot.LocationCard.ActiveCardMesh.gameObject) + "\nwait 0.5");
		// The card is still at its slot's origin after the click, so it was not lifted back into a
		// drag.
		Assert.Equal(Vector3.zero, Board.Get.LocationCardSlot.LocationCard.transform.localPosition);
		Assert.Equal(2, User.CurrentMana);
		// The turn-start event is sent directly, so the heal is checked without playing a full
		// turn.
		Run(Board.Get.PropagateEvent(CardEventBehaviourType.BeginPlayerTurn, null, false));

		// From 15 after the damage to 16: the location heals 1 per turn start.
		Assert.Equal(16, User.CurrentHealth);
	}

	[Fact]
	public void AStatBuffGoesToAnotherMinionAndEndsAfterItsTurn()
	{
		Commands commands = Battle(7);
		Play(commands, "card_000", HostRun.Slot("Player", 1));
		Play(commands, "card_019", HostRun.Slot("Player", 2));
		BoardCard knight = OnBoard(PLAYER_TYPE.User, 2);

		// Summoning another minion buffs one of the knight's allies, never the knight.
		Play(commands, "card_001", HostRun.Slot("Player", 3), 2);
		BoardCard[] allies = { OnBoard(PLAYER_TYPE.User, 1), OnBoard(PLAYER_TYPE.User, 3) };
		// The two allies' base attack is 2 + 3 and their health 2 + 1; the buff adds 1 to each
		// sum, while the knight keeps its 3 attack.
		Assert.Equal(2 + 3 + 1, allies.Sum(card => card.Attack.CurrentBehaviorData.AttackPoints));
		Assert.Equal(2 + 1 + 1, allies.Sum(card => card.Life.CurrentHealth));
		Assert.Equal(3, knight.Attack.CurrentBehaviorData.AttackPoints);

		// It lasts until the end of its holder's owner's turn.
		Run(Board.Get.PropagateEvent(CardEventBehaviourType.EndPlayerTurn, null, false));
		Assert.Equal(2 + 3, allies.Sum(card => card.Attack.CurrentBehaviorData.AttackPoints));
		Assert.Equal(2 + 1, allies.Sum(card => card.Life.CurrentHealth));
	}

	[Fact]
	public void AFrostTrapParalyzesAnEnemyForTheAttackPhaseAndFreezesItsSlot()
	{
		// The user has no minion on the board: the trap's target is the enemy minion itself.
		Commands commands = Battle(2);
		BoardCard enemy = OnBoard(PLAYER_TYPE.AI, 1);

		Play(commands, "card_014", HostRun.Slot("Opponent", 1), 2);
		Assert.Same(Cards.Paralyzed, enemy.Handicap);
		Assert.True(Commands.Find(HostRun.Slot("Opponent", 1)).GetComponent<BoardCardSlot>().IsLocked);

		// The paralyzed minion does not strike the user's hero in the attack phase; then it recovers.
		commands.Play("click HUDAttackButton\nwait 8");
		Assert.Equal(20, User.CurrentHealth);
		Assert.Null(enemy.Handicap);
	}

	[Fact]
	public void ABattlecryFreezesAnEnemySlotUntilTheEndOfTheEnemysTurnAndAFrozenEnemyDrawsANamedCard()
	{
		Commands commands = Battle(6);
		Play(commands, "card_023", HostRun.Slot("Player", 2));
		BoardCardSlot[] frozen = Board.Get.GetBoardCards(PLAYER_TYPE.AI).LockedSlots.ToArray();
		Assert.Single(frozen);
		// The locked AI slot is an empty one, since the buff targets an empty slot.
		Assert.True(frozen[0].IsFree);
		Assert.Empty(Board.Get.GetBoardCards(PLAYER_TYPE.User).LockedSlots);

		// A trap paralyzing the enemy minion makes card_023 draw a Frost trap.
		Play(commands, "card_014", HostRun.Slot("Opponent", 1), 2);
		Assert.Contains(Board.Get.GetHand(PLAYER_TYPE.User).Cards, card => card.CardData.Name == "card_014");

		// The user's turn end does not count; the enemy's does.
		Run(Board.Get.PropagateEvent(CardEventBehaviourType.EndPlayerTurn, null, false));
		Assert.True(frozen[0].IsLocked);
		commands.Play("click HUDAttackButton\nwait 20");
		Assert.False(frozen[0].IsLocked);
	}

	[Fact]
	public void ACardBuiltFromItsDataCarriesItsBehavioursValues()
	{
		HostRun.Boot();
		BoardCardData data = Resources.Load<BoardCardData>(CardData.GetCardResourceName("card_023"));

		// The built card takes its mana, attack, health and both event behaviours from the data
		// asset.
		BoardCard card = (BoardCard)data.InstantiateCard(1);

		Assert.Same(data, card.CardData);
		Assert.Equal(4, card.Mana.CurrentMana);
		Assert.Equal(3, card.Attack.CurrentBehaviorData.AttackPoints);
		Assert.Equal(3, card.Life.CurrentHealth);
		CardEventBehaviourDraw draw = card.GetComponent<CardEventBehaviourDraw>();
		Assert.Equal("card_014", draw.CurrentBehaviorData.SpecificCardName);
		Assert.Equal(CardEventBehaviourType.EnemyIsFrozen, draw.GetEvent());
		Assert.Equal(CARD_TARGET_KIND.EmptySlot, card.GetComponent<CardEventBehaviourAddBuff>().GetTargetKind());
		// Exactly two event behaviours: the draw on EnemyIsFrozen and the buff on an empty slot.
		Assert.Equal(2, card.EventBehaviours.Count());
	}

	[Fact]
	public void ACardFaceShowsItsNameManaAttackHealthAndDescription()
	{
		HostRun.Boot();

		// The hand texture is generated on the TextureGenerator, whose text components are read
		// back below.
		TextureGenerator.Get.GenerateHandCardTexture(Resources.Load<CardData>(CardData.GetCardResourceName("card_016")));

		Transform face = TextureGenerator.Get.transform.Find("CardMeshHandAttach/CardMeshHandGenerator");
		Func<string, string> text = name => face.Find(name).GetComponent<TMPro.TMP_Text>().text;
		Assert.Equal(new[] { "Iron Golem", "3", "1", "5" }, new[] { text("NameText"), text("ManaText"), text("AttackText"), text("HealthText") });
		Assert.StartsWith("Shield 2.", text("DescriptionText"));
	}

	[Fact]
	public void HoveringACardShowsItsPreviewAtOnceInTheHandAndTheAttackPhaseAndAfterADelayOnTheBoard()
	{
		Commands commands = Battle(1);
		Play(commands, "card_000", HostRun.Slot("Player", 1));
		Card hand_card = Board.Get.GetHand(PLAYER_TYPE.User).Cards.First();
		Func<int> previews = () => Camera.main.GetComponentsInChildren<CardMeshHand>().Length;

		// A card in the hand shows its preview as soon as it is hovered.
		commands.Play("hover " + HostRun.PathOf(hand_card.ActiveCardMesh.gameObject));
		Assert.Equal(1, previews());
		// A board card shows none at first, and one after the 1-second wait.
		commands.Play("hover " + HostRun.PathOf(OnBoard(PLAYER_TYPE.User, 1).ActiveCardMesh.gameObject));
		Assert.Equal(0, previews());
		commands.Play("wait 1");
		Assert.Equal(1, previews());

		// Hovering the hero first drops the board card's preview before the attack phase starts;
		// in that phase a board card shows its preview at once.
		commands.Play("hover Board/Opponent/Hero\nclick HUDAttackButton");
		Assert.Equal(BattlePhase.Attack, BattleManager.Get.CurrentPhase);
		Assert.Equal(0, previews());
		commands.Play("hover " + HostRun.PathOf(OnBoard(PLAYER_TYPE.User, 1).ActiveCardMesh.gameObject));
		Assert.Equal(1, previews());
	}
}
