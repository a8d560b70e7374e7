/*
 * Holds the defensive keywords Ripost, DivineShield and Taunt with their effect overrides, merges
 * a sequence of records into one, and from the merged result builds hints, description text and a
 * validation message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DefenseData : CardBehaviourDataType
{
	[Header("Ripost Behaviour Parameters")]
	public bool Ripost;
	public CardEffect RipostEffectOverride;

	[Header("Divine Shield Behaviour Parameters")]
	public bool DivineShield;
	public CardEffect DivineShieldLostEffectOverride;
	public CardEffect DivineShieldGainEffectOverride;

	[Header("Taunt Behaviour Parameters")]
	public bool Taunt;
	public int TauntSize;
	public CardEffect TauntGainEffectOverride;
	public CardEffect TauntAbsorbDamageEffectOverride;
	public CardEffect TauntLostEffectOverride;

	public DefenseData() { }
	/// <summary>
	/// Flags are OR-ed and TauntSize is summed across entries, while every override takes the last
	/// entry's value, null included. Example: TauntSize entries of 1 and 2 give 3; an empty table
	/// leaves all defaults.
	/// </summary>
	public DefenseData(IEnumerable<DefenseData> data_table)
	{
		foreach (var data in data_table)
		{
			Ripost |= data.Ripost;
			RipostEffectOverride = data.RipostEffectOverride;

			Taunt |= data.Taunt;
			TauntSize += data.TauntSize;
			TauntGainEffectOverride = data.TauntGainEffectOverride;
			TauntAbsorbDamageEffectOverride = data.TauntAbsorbDamageEffectOverride;
			TauntLostEffectOverride = data.TauntLostEffectOverride;

			DivineShield |= data.DivineShield;
			DivineShieldLostEffectOverride = data.DivineShieldLostEffectOverride;
			DivineShieldGainEffectOverride = data.DivineShieldGainEffectOverride;
		}
	}

	/// <summary>
	/// Hint order is Taunt, Ripost, DivineShield, which differs from the description's order.
	/// </summary>
	public override void FillDescriptionHintTable(List<HintType> hint_table)
	{
		if(Taunt)
		{
			hint_table.Add(HintType.Taunt);
		}

		if(Ripost)
		{
			hint_table.Add(HintType.Ripost);
		}

		if(DivineShield)
		{
			hint_table.Add(HintType.DivineShield);
		}
	}

	public override string GetDescription(CardDescriptionBuilder.Formatter formatter, bool full_description)
	{
		string description = string.Empty;
		// The taunt text carries the size, such as a bold Taunt followed by " : 3";
		// AddToDescription inserts the delimiter before each later keyword.
		description += AddToDescription(description, formatter.Bold("Taunt") + " : " + (TauntSize), Taunt, formatter);
		description += AddToDescription(description, formatter.Bold("DivineShield"), DivineShield, formatter);
		description += AddToDescription(description, formatter.Bold("Ripost"), Ripost, formatter);
		return description;
	}

	public override string GetDataValidationMessage()
	{
		if(Taunt && TauntSize == 0)
		{
			return "Taunt is active but TauntSize equals 0.";
		}
		return string.Empty;
	}
}
