using System.Collections.Generic;

/// <summary>
/// Counts how many times the AI played each card during the battle; cleared when a battle starts.
/// </summary>
public class CardUsageManager
{
	private Dictionary<string, int> UsageTable = new Dictionary<string, int>();

	public void Reset()
	{
		UsageTable.Clear();
	}

	public void AddCardUsage(string card_name)
	{
		UsageTable[card_name] = GetCardUsage(card_name) + 1;
	}

	public int GetCardUsage(string card_name)
	{
		int usage_count;
		UsageTable.TryGetValue(card_name, out usage_count);
		return usage_count;
	}
}
