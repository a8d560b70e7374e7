/*
 * Damage event settings: merges several records into one damage amount, then validates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDamageData : BehaviourEventData
{
	[Header("Damages parameters")]
	public DamageType DamageType;
	public int DamageAmount;
	public int MaxDamageAmount;

	[Header("Other parameters")]
	[Tooltip("To give additional damage if the target matches the type")]
	public CardTargetTypeAdditionalValue AdditionalValue;

	[Tooltip("Change Damage to Destroy, DamageAmount and DamageType will be useless")]
	public bool MustDestroy;

	public EventDamageData() { }
	/// <summary>
	/// A zero MaxDamageAmount means a fixed amount; otherwise Unity's integer Random.Range excludes
	/// its maximum, so the +1 makes the roll inclusive, e.g. 2 and 5 give one of 2, 3, 4 or 5.
	/// Rolls happen once here and sum across entries; MustDestroy, DamageType and AdditionalValue
	/// take the last entry's values.
	/// </summary>
	public EventDamageData(IEnumerable<EventDamageData> data_table)
	{
		foreach(var data in data_table)
		{
			CopyDataValues(data);
			MustDestroy = data.MustDestroy;
			DamageType = data.DamageType;

			// fixed damage
			if(data.MaxDamageAmount == 0)
				DamageAmount += data.DamageAmount;

			// range damage
			else
				DamageAmount += UnityEngine.Random.Range(data.DamageAmount, data.MaxDamageAmount + 1);

			AdditionalValue = data.AdditionalValue;
		}
	}

	/// <summary>
	/// Checks run in order: zero amount, missing DamageType, then an additional value bound to the
	/// generic NONE target type.
	/// </summary>
	public override string GetDataValidationMessage()
	{
		if(DamageAmount == 0)
		{
			return string.Format("DamageAmount equals 0.");
		}

		if(DamageType == null)
		{
			return "DamageType is null";
		}
		if(AdditionalValue != null && AdditionalValue.HasAdditionalValue && AdditionalValue.SpecificTargetType == CARD_TARGET_TYPE.NONE)
		{
			return "AdditionalValue is set with a generic SpecificTargetType";
		}
		return string.Empty;
	}

	public override bool IsValid()
	{
		return DamageAmount > 0;
	}
}
