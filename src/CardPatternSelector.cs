using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the opponent's next pattern in its pattern deck. A pattern can be chosen when the
/// board meets its conditions (CardConditionChecker values must be up to date), its cards cost no
/// more than the local mana value and the hand holds a placeholder for each of them. Among those,
/// the one whose cards the AI played least this battle (CardConditionChecker.CardUsage) wins,
/// ties going to the first in the file, so the AI goes through its patterns like a deck.
/// </summary>
public class CardPatternSelector
{
	// Mana the AI still plans to spend this turn: set when its summon phase starts, lowered by
	// the cost of each chosen pattern.
	public int LocalManaValue;

	public CardPatternDeck.Pattern SelectPattern(CardPatternDeck pattern_deck, List<CardPatternDeck.Pattern> excluded_pattern_table, int hand_card_count)
	{
		CardPatternDeck.Pattern selected_pattern = null;
		int selected_pattern_usage = 0;

		foreach (CardPatternDeck.Pattern pattern in pattern_deck.PatternTable)
		{
			if (excluded_pattern_table.Contains(pattern) || pattern.CardTable.Count > hand_card_count || pattern.GetManaCost() > LocalManaValue)
			{
				continue;
			}

			if (CardConditionChecker.IsConditionTableMatched(pattern.ConditionTable) == false)
			{
				continue;
			}

			int pattern_usage = 0;
			foreach (CardPatternDeck.PatternCard pattern_card in pattern.CardTable)
			{
				pattern_usage += CardConditionChecker.CardUsage.GetCardUsage(pattern_card.CardName);
			}

			if (selected_pattern == null || pattern_usage < selected_pattern_usage)
			{
				selected_pattern = pattern;
				selected_pattern_usage = pattern_usage;
			}
		}

		if (selected_pattern != null)
		{
			LocalManaValue -= selected_pattern.GetManaCost();
			Debug.Log(string.Format("AI pattern #{0} selected ({1}), mana left {2}.", selected_pattern.Id, string.Join(", ", selected_pattern.LiteralConditionTable.ToArray()), LocalManaValue));
		}

		return selected_pattern;
	}
}
