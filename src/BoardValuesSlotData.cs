using System.Collections.Generic;

/// <summary>
/// Copy of one board slot for the AI rules. Attributes of user slots are stored under their
/// "User" name ("MinionLife" becomes "UserMinionLife"), the name rules use for the user board.
/// </summary>
public class BoardValuesSlotData
{
	public bool ItIsLocked { get; set; }
	public bool ItIsUsed { get; set; }

	private Dictionary<string, int> SlotAttributeTable = new Dictionary<string, int>();

	public bool IsAvailable()
	{
		return !ItIsLocked && !ItIsUsed;
	}

	public void SetUnused()
	{
		ItIsUsed = false;
		SlotAttributeTable.Clear();
	}

	public void SetSlotAttribute(string attribute_name, int attribute_value, bool for_user_slots)
	{
		SlotAttributeTable[for_user_slots ? "User" + attribute_name : attribute_name] = attribute_value;
	}

	/// <summary>
	/// An attribute the slot does not hold (an empty slot, or an unknown name) reads 0.
	/// </summary>
	public int GetSlotAttributeValue(string attribute_name)
	{
		int attribute_value;

		if (SlotAttributeTable.TryGetValue(attribute_name, out attribute_value))
		{
			return attribute_value;
		}

		return 0;
	}
}
