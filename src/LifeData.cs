/*
 * Holds a card's health, shield and per-damage-type reductions, merges a sequence of such records
 * into one, and describes and validates the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LifeData : CardBehaviourDataType
{
	public bool LifeMustBeSet = false;
	public bool ItMustMultiplyPointsPerMinionCount = false;

	public int MaxHealth;
	public CardEffect HealEffectOverride;

	public int MaxShield;
	public CardEffect RefillShieldEffectOverride;

	[Serializable]
	public class DamageReduction
	{
		public DamageType DamageType;
		public int ReductionAmount;
		public bool UseCap;

		/// <summary>
		/// Used when merging, so the merged table owns its entries and later overwrites leave
		/// source records unchanged.
		/// </summary>
		public DamageReduction(DamageReduction other)
		{
			DamageType = other.DamageType;
			ReductionAmount = other.ReductionAmount;
			UseCap = other.UseCap;
		}
	}

	public List<DamageReduction> DamageReductionTable = new List<DamageReduction>();

	// save base health value to build description
	public int BaseHealth;

	public LifeData() { }
	/// <summary>
	/// Each entry sets MaxHealth or adds to it, scaled by minion_played_count when its multiply
	/// flag is set; the sum is not clamped at zero. Example with a count of 3: 4 (add) then 2 (add,
	/// multiply) give 10. MaxShield is summed.
	/// </summary>
	public LifeData(IEnumerable<LifeData> data_table, int minion_played_count)
	{
		bool first = false;

		int multiplier;
		if(ItMustMultiplyPointsPerMinionCount)
		{
			multiplier = minion_played_count;
		}
		else
		{
			multiplier = 1;
		}

		MaxHealth *= multiplier;

		foreach (var data in data_table)
		{
			if (!first)
			{
				first = true;
				// BaseHealth keeps the first entry's raw MaxHealth.
				BaseHealth = data.MaxHealth;
			}

			if(data.ItMustMultiplyPointsPerMinionCount)
			{
				multiplier = minion_played_count;
			}
			else
			{
				multiplier = 1;
			}

			if(data.LifeMustBeSet)
			{
				MaxHealth = multiplier * data.MaxHealth;
			}
			else
			{
				MaxHealth += multiplier * data.MaxHealth;
			}

			MaxShield += data.MaxShield;
			HealEffectOverride = data.HealEffectOverride;
			RefillShieldEffectOverride = data.RefillShieldEffectOverride;

			// Reductions are keyed by DamageType: a new type is copied in, a repeated one has its
			// amount and cap replaced, not added. Example: Fire 2 then Fire 5 leaves one Fire
			// entry of 5.
			foreach(var reduction in data.DamageReductionTable)
			{
				DamageReduction reduction_found = null;

				foreach(var existing_reduction in DamageReductionTable)
				{
					if(existing_reduction.DamageType == reduction.DamageType)
					{
						reduction_found = existing_reduction;
						break;
					}
				}

				if(reduction_found == null)
				{
					DamageReductionTable.Add(new DamageReduction(reduction));
				}
				else
				{
					reduction_found.ReductionAmount = reduction.ReductionAmount;
					reduction_found.UseCap = reduction.UseCap;
				}
			}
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
			description += AddBuffedAttributeToDescription(MaxHealth, "HP", formatter);
			description += AddBuffedAttributeToDescription(MaxShield, "Shield", formatter);
		}

		return description;
	}

	public override string GetDataValidationMessage()
	{
		if(MaxHealth == 0)
		{
			return "MaxHealth equals 0.";
		}
		return string.Empty;
	}
}
