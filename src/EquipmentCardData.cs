/*
 * Holds an equipment card's target kind, target board side and location flag, plus a list of
 * behaviour data; AddBehaviour asks each entry, in list order, to build its behaviour for the
 * given card and returns them in that order.
 */
using System.Collections.Generic;

public class EquipmentCardData : CardData
{
	public CARD_TARGET_KIND TargetKind;
	public CARD_TARGET_BOARD_SIDE TargetBoardSide;
	public bool IsLocation;

	public List<EquipmentCardBehaviourData> BehaviourDataTable = new List<EquipmentCardBehaviourData>();

	/// <summary>
	/// Returns null when the data holds no behaviour, which EquipmentCard.Initialize reports.
	/// </summary>
	public List<EquipmentCardBehaviour> AddBehaviour(EquipmentCard card)
	{
		if (BehaviourDataTable.Count == 0)
		{
			return null;
		}

		List<EquipmentCardBehaviour> behaviour_table = new List<EquipmentCardBehaviour>();

		foreach (EquipmentCardBehaviourData behaviour_data in BehaviourDataTable)
		{
			behaviour_table.Add(behaviour_data.AddBehaviour(card));
		}

		return behaviour_table;
	}
}
