/*
 * Holds a card's mana cost, merges records by summing their costs, and describes and validates the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ManaData : CardBehaviourDataType
{
	public int ManaCost;

	public ManaData() { }
	public ManaData(IEnumerable<ManaData> data_table)
	{
		foreach(var data in data_table)
		{
			ManaCost += data.ManaCost;
		}
	}

	public override void FillDescriptionHintTable(List<HintType> hint_table)
	{
	}

	public override string GetDescription(CardDescriptionBuilder.Formatter formatter, bool full_description)
	{
		string description = string.Empty;

		if(full_description)
		{
			description += AddBuffedAttributeToDescription(ManaCost, "Mana Cost", formatter);
		}

		return description;
	}

	public override string GetDataValidationMessage()
	{
		// Costs above 10 are reported, and a sum of entries can pass that, e.g. 6 + 5 = 11; a
		// negative cost shows without a plus sign.
		if(ManaCost > 10)
		{
			return "Mana Cost Bigger than 10.";
		}
		return string.Empty;
	}
}
