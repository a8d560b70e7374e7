using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The opponent's real deck: patterns, each a set of cards the AI plays together when the board
/// meets the pattern's conditions. Its hand only holds placeholders (src/BoardPlayground.cs).
/// Loaded from a text resource, one entry a line ("#" starts a comment):
///   pattern                 starts a pattern; patterns are numbered from 1 in file order
///   if [condition]          a condition of the pattern (CardCondition syntax, e.g. "Mana >= 3",
///                           "UserPlayedMinionCount > 0", "UserMinionAttack >= 4 x2")
///   card [card asset name]  a card of the pattern, played in file order
///   place [rule]            a placement rule of that card (minion slot), tried in order
///   target [rule]           a target rule of that card (equipment target, or the target of its
///                           manual effect), tried in order
/// </summary>
public class CardPatternDeck
{
	public class PatternCard
	{
		public string CardName;
		public CardData Data;
		public List<PlacementRuleCondition> PlacementRuleTable;
		public List<PlacementRuleCondition> TargetRuleTable;

		public List<string> LiteralPlacementRuleTable = new List<string>();
		public List<string> LiteralTargetRuleTable = new List<string>();
	}

	public class Pattern
	{
		public int Id;
		public List<CardConditionInterface> ConditionTable;
		public List<PatternCard> CardTable = new List<PatternCard>();

		public List<string> LiteralConditionTable = new List<string>();

		public int GetManaCost()
		{
			int mana_cost = 0;
			foreach (PatternCard pattern_card in CardTable)
			{
				mana_cost += pattern_card.Data.ManaData.Data.ManaCost;
			}
			return mana_cost;
		}
	}

	public List<Pattern> PatternTable = new List<Pattern>();

	/// <summary>
	/// Returns false when the resource is missing or a line, card or condition is invalid; what is
	/// valid is kept. The flag is not read: the only caller passes false, and a pattern deck is
	/// always a resource.
	/// </summary>
	public static bool LoadCardPatternDeckFromFile(string resource_filename, bool it_is_external_file, out CardPatternDeck pattern_deck)
	{
		bool result = true;
		Pattern pattern = null;
		PatternCard pattern_card = null;

		pattern_deck = new CardPatternDeck();

		TextAsset text_asset = Resources.Load<TextAsset>(resource_filename);
		if (text_asset == null)
		{
			Debug.LogError("Pattern deck not found : " + resource_filename);
			return false;
		}

		foreach (string raw_line in text_asset.text.Split('\n'))
		{
			string line = raw_line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			int space_index = line.IndexOf(' ');
			string keyword = space_index < 0 ? line : line.Substring(0, space_index);
			string value = space_index < 0 ? string.Empty : line.Substring(space_index + 1).Trim();

			if (keyword == "pattern")
			{
				pattern = new Pattern();
				pattern.Id = pattern_deck.PatternTable.Count + 1;
				pattern_deck.PatternTable.Add(pattern);
				pattern_card = null;
			}
			else if (keyword == "if" && pattern != null)
			{
				pattern.LiteralConditionTable.Add(value);
			}
			else if (keyword == "card" && pattern != null)
			{
				pattern_card = new PatternCard();
				pattern_card.CardName = value;
				pattern_card.Data = Resources.Load<CardData>(CardData.GetCardResourceName(value));
				if (pattern_card.Data == null)
				{
					Debug.LogError(string.Format("Pattern deck {0} : unknown card {1}", resource_filename, value));
					result = false;
					continue;
				}
				pattern.CardTable.Add(pattern_card);
			}
			else if (keyword == "place" && pattern_card != null)
			{
				pattern_card.LiteralPlacementRuleTable.Add(value);
			}
			else if (keyword == "target" && pattern_card != null)
			{
				pattern_card.LiteralTargetRuleTable.Add(value);
			}
			else
			{
				Debug.LogError(string.Format("Pattern deck {0} : invalid line {1}", resource_filename, line));
				result = false;
			}
		}

		foreach (Pattern deck_pattern in pattern_deck.PatternTable)
		{
			result &= CardConditionChecker.ComputeConditionTable(deck_pattern.LiteralConditionTable, out deck_pattern.ConditionTable);
			foreach (PatternCard deck_pattern_card in deck_pattern.CardTable)
			{
				result &= CardConditionChecker.ComputePlacementRuleTable(deck_pattern_card.LiteralPlacementRuleTable, out deck_pattern_card.PlacementRuleTable);
				result &= CardConditionChecker.ComputePlacementRuleTable(deck_pattern_card.LiteralTargetRuleTable, out deck_pattern_card.TargetRuleTable);
			}
		}

		return result;
	}
}
