/*
 * Boots the game into zone 0's first battle and checks the opponent AI: which pattern it picks,
 * where it places its card, what it targets and what mana it pays, plus how CardConditionChecker
 * evaluates condition tables and placement rules. Tests that need a played turn call BootInBattle,
 * then PlayTheAisFirstTurn, which captures console output so the AI's logged decisions can be
 * asserted as text. The rule tests put minions on the board and then call
 * CardConditionChecker.UpdateValues before building any table, so the checker sees that board.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AiTests
{
	// Zone 0's first battle from the map; the game loop then waits on the opponent's intro dialog.
	static Commands BootInBattle()
	{
		Commands commands = HostRun.Boot();
		// The seed comes before the battle starts so the cards drawn and the AI's choices repeat
		// on every run, which the asserted card names depend on.
		commands.Play("seed 1\n" + HostRun.StartFirstBattle + "\nwait 2");
		return commands;
	}

	// Through the dialogs, until the AI's first turn is over and the user's begins; returns the log.
	static string PlayTheAisFirstTurn(Commands commands)
	{
		// The AI reports its pattern, placement and target choices on the console, so output is
		// redirected into a string for the asserts.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			bool ai_turn_is_seen = false;
			// The flag matters because the user may hold the turn before the AI plays; stopping
			// needs the AI turn seen first and then the user's turn. The cap of 60 half-second
			// steps bounds the loop to about 30 seconds of game time; if it is reached, the log is
			// returned anyway and the asserts fail instead.
			for (int step = 0; step < 60 && !(ai_turn_is_seen && BattleManager.TurnPlayerType == PLAYER_TYPE.User); step++)
			{
				ai_turn_is_seen |= BattleManager.TurnPlayerType == PLAYER_TYPE.AI;
				// The dialog panel is clicked only while it is active, which advances the intro
				// dialog; otherwise the step only lets time pass.
				commands.Play(Commands.Find("HUD/DialogManager/DialogPanel").activeInHierarchy ? "click HUD/DialogManager/DialogPanel\nwait 0.5" : "wait 0.5");
			}
		}
		finally
		{
			// Restored in finally so a throwing Play does not leave later tests writing into this
			// test's writer.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void OnItsFirstTurnTheAiPlaysItsPatternCardOnTheRuleSlotHitsTheRuleTargetAndPaysItsMana()
	{
		Commands commands = BootInBattle();
		BoardCard user_minion = HostRun.PutMinion(PLAYER_TYPE.User, "card_001", 2);
		List<int> mana_values = new List<int>();
		// Records every mana change of the opponent, so the value before the last change (the
		// payment) can be read back afterwards.
		BattleManager.OpponentInfos.OnCurrentManaChanged += () => mana_values.Add(BattleManager.OpponentInfos.CurrentMana);

		string log = PlayTheAisFirstTurn(commands);

		// Pattern 1 of pattern_deck_0 (a user minion with 1 life is on the board): card_003, placed
		// LeftMostEmptyAISlot, its battlecry aimed by "target UserMinionLife <= 1".
		BoardCards ai_board = Board.Get.GetBoardCards(PLAYER_TYPE.AI);
		Assert.Equal("card_003", ai_board.GetCardAtIndex(0).CardData.name);
		Assert.Equal(1, ai_board.CardCount);
		// Both checks show the battlecry removed the 1-life minion: its reference now compares
		// equal to null and slot 2 is free.
		Assert.True(user_minion == null && Board.Get.GetBoardCards(PLAYER_TYPE.User).GetSlotAtIndex(2).IsFree);
		// If the list ends with, say, 3 then 1, the card's cost must be 2: the value before the
		// last change, less the cost, is the current mana.
		Assert.Equal(mana_values[mana_values.Count - 2] - ai_board.GetCardAtIndex(0).CardData.ManaData.Data.ManaCost, BattleManager.OpponentInfos.CurrentMana);
		Assert.Contains("AI pattern #1 selected (UserMinionLife <= 1)", log);
		Assert.Contains("Placement rule used : AI LeftMostEmptyAISlot.", log);
		Assert.Contains("Target rule used : AttributeFilter on User slot #2 - (UserMinionLife <= 1).", log);
	}

	[Fact]
	public void TheAiSpendsTheManaACardGaveItOnAFurtherPattern()
	{
		Commands commands = BootInBattle();
		// An in-memory pattern deck with two patterns: the first plays card_010 on the Hero, the
		// second places card_001 with no condition.
		Resources.Register("PatternDecks/mana_test", new TextAsset("pattern\ncard card_010\ntarget Hero\npattern\ncard card_001\nplace LeftMostEmptyAISlot"));
		// Replaces the opponent's pattern deck that was loaded with the battle.
		CardPatternDeck.LoadCardPatternDeckFromFile("PatternDecks/mana_test", false, out BattleManager.Get.BattleData.OpponentCardPatternDeck);

		string log = PlayTheAisFirstTurn(commands);

		// Mana Crystal leaves 1 + 2 mana: enough for the 2 of card_001.
		Assert.Contains("AI pattern #2 selected (), mana left 1.", log);
		// card_010 goes to the hero, so the first board card is the minion from pattern 2.
		Assert.Equal("card_001", Board.Get.GetBoardCards(PLAYER_TYPE.AI).GetCardAtIndex(0).CardData.name);
	}

	[Fact]
	public void AConditionTablePassesWhenAllItsEntriesMatchAndOtherwiseNamesTheFirstFailingEntry()
	{
		BootInBattle();
		HostRun.PutMinion(PLAYER_TYPE.User, "card_001", 0);
		HostRun.PutMinion(PLAYER_TYPE.User, "card_002", 2);
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 0);
		CardConditionChecker.UpdateValues();
		List<CardConditionInterface> table;

		// All four entries hold on this board, so both the build and the match succeed.
		Assert.True(CardConditionChecker.ComputeConditionTable(new List<string> { "UserPlayedMinionCount = 2", "Hp = HpMax", "(UserMinionLife >= 1) x2", "MinionLife >= 2 & UserMinionLife <= 1" }, out table));
		Assert.True(CardConditionChecker.IsConditionTableMatched(table));
		// A passing table leaves no failure: type None and index -1.
		Assert.Equal(CARD_CONDITION_FAILURE_TYPE.None, CardConditionChecker.LastFailure.Type);
		Assert.Equal(-1, CardConditionChecker.LastFailure.ConditionIndex);

		CardConditionChecker.ComputeConditionTable(new List<string> { "Hp = HpMax", "UserMinionLife <= 1 x2", "Mana >= 0" }, out table);
		Assert.False(CardConditionChecker.IsConditionTableMatched(table));
		Assert.Equal(CARD_CONDITION_FAILURE_TYPE.Attribute, CardConditionChecker.LastFailure.Type);
		// Entry 0 passes and entry 1 fails on an attribute; the index names that first failing
		// entry, not the ones after it.
		Assert.Equal(1, CardConditionChecker.LastFailure.ConditionIndex);

		CardConditionChecker.ComputeConditionTable(new List<string> { "PlayedMinionCount = 1", "UserMinionLife >= 4", "UserPlayedMinionCount > 2" }, out table);
		Assert.False(CardConditionChecker.IsConditionTableMatched(table));
		// Entries 0 and 1 hold here, so the failure lands on entry 2.
		Assert.Equal(2, CardConditionChecker.LastFailure.ConditionIndex);
	}

	// Columns 0..4:  user  card_001 (3/1) | empty | card_002 (1/4) | locked | empty
	//                AI    card_000 (2/2) | empty | empty          | empty  | card_002 (1/4)
	[Fact]
	public void EachPlacementAndTargetRuleGivesItsSlotsAndSide()
	{
		BootInBattle();
		HostRun.PutMinion(PLAYER_TYPE.User, "card_001", 0);
		HostRun.PutMinion(PLAYER_TYPE.User, "card_002", 2);
		// This is the locked column 3 in the grid above.
		Board.Get.GetBoardCards(PLAYER_TYPE.User).GetSlotAtIndex(3).LockSlotState(true);
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_000", 0);
		HostRun.PutMinion(PLAYER_TYPE.AI, "card_002", 4);
		CardConditionChecker.UpdateValues();

		string[] expected =
		{
			"place LeftMostEmptyAISlot : AI 1",
			"place LeftMostAIMinionInFrontOfEmptyUserSlot : AI 4",
			"place RandomEmptyUserSlot : User 1,4",
			"place RandomEmptyAISlot : AI 1,2,3",
			"place RandomEmptyAISlotFrontOfLockedUserSlot : AI 3",
			"place RandomEmptyUserSlotFrontOfEmptyAISlot : User 1",
			"place RandomEmptyAISlotFrontOfUserEmptySlot : AI 1",
			"place RandomEmptyAISlotFrontOfUserMinion : AI 2",
			"place UserMinionLife = HIGHEST : AI 2",
			"target Hero : AI 1000",
			"target UserHero : User 1000",
			"target MinionAttack = HIGHEST : AI 0",
			"target UserMinionLife = LOWEST : User 0",
			"target UserMinionLife >= 9|RandomEmptyAISlot : AI 1,2,3",
		};
		foreach (string line in expected)
		{
			// Splitting into at most 2 parts keeps the rule text whole, spaces included, after the
			// mode word.
			string[] mode_and_rules = line.Substring(0, line.IndexOf(" : ")).Split(new[] { ' ' }, 2);
			List<PlacementRuleCondition> rule_table;
			// Rules joined by '|' go into one table; in the last line no user minion has 9 life,
			// so the result matches RandomEmptyAISlot alone.
			Assert.True(CardConditionChecker.ComputePlacementRuleTable(mode_and_rules[1].Split('|').ToList(), out rule_table));

			HashSet<PLAYER_TYPE> sides = new HashSet<PLAYER_TYPE>();
			SortedSet<int> slots = new SortedSet<int>();
			// Twenty seeds collect every slot and side a random rule can give; a fixed rule gives
			// one slot, and the hero shows as 1000.
			for (int seed = 0; seed < 20; seed++)
			{
				UnityEngine.Random.InitState(seed);
				PLAYER_TYPE side;
				slots.Add(CardConditionChecker.GetSlotToUseByAIFromRuleTable(rule_table, mode_and_rules[0] == "target", out side));
				sides.Add(side);
			}
			// The whole line is rebuilt from the results, so a failure prints the actual side and
			// slot list next to the expected one.
			Assert.Equal(line, string.Format("{0} {1} : {2} {3}", mode_and_rules[0], mode_and_rules[1], string.Join(",", sides), string.Join(",", slots)));
		}
		// A rule with no words in it is invalid.
		List<PlacementRuleCondition> no_rule_table;
		Assert.False(CardConditionChecker.ComputePlacementRuleTable(new List<string> { "( )" }, out no_rule_table));
	}
}
