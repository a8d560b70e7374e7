/*
 * Heal event settings, merged from several records and validated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventHealData : BehaviourEventData
{
	public int HealAmount;
	public bool PlayDefaultAnimation;

	[Tooltip("To give additional healing if the target matches the type")]
	public CardTargetTypeAdditionalValue AdditionalValue;

	public EventHealData() { }
	/// <summary>
	/// HealAmount is summed; PlayDefaultAnimation and AdditionalValue come from the last entry,
	/// after CopyDataValues runs for it.
	/// </summary>
	public EventHealData(IEnumerable<EventHealData> data_table)
	{
		foreach(var data in data_table)
		{
			CopyDataValues(data);
			HealAmount += data.HealAmount;
			PlayDefaultAnimation = data.PlayDefaultAnimation;
			AdditionalValue = data.AdditionalValue;
		}
	}

	/// <summary>
	/// Reports a zero amount first, then an additional value paired with the generic NONE target
	/// type; IsValid instead requires a positive amount.
	/// </summary>
	public override string GetDataValidationMessage()
	{
		if(HealAmount == 0)
		{
			return string.Format("HealAmount equals 0.");
		}

		if(AdditionalValue != null && AdditionalValue.HasAdditionalValue && AdditionalValue.SpecificTargetType == CARD_TARGET_TYPE.NONE)
		{
			return "AdditionalValue is set with a generic SpecificTargetType";
		}
		return string.Empty;
	}

	public override bool IsValid()
	{
		return HealAmount > 0;
	}
}
