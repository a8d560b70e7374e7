/*
 * Mana-gain event settings that merge several records into one and report whether the result is
 * usable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventAddManaData : BehaviourEventData
{
	public int ManaAmount;
	public bool ChangeMaxMana = false;

	[Tooltip("To give additional healing if the target matches the type")]
	public CardTargetTypeAdditionalValue AdditionalValue;

	public EventAddManaData() { }
	/// <summary>
	/// ManaAmount is summed; ChangeMaxMana and AdditionalValue take the last entry's values, after
	/// CopyDataValues has run for that entry.
	/// </summary>
	public EventAddManaData(IEnumerable<EventAddManaData> data_table)
	{
		foreach (var data in data_table)
		{
			CopyDataValues(data);
			ManaAmount += data.ManaAmount;
			ChangeMaxMana = data.ChangeMaxMana;
			AdditionalValue = data.AdditionalValue;
		}
	}

	public override string GetDataValidationMessage()
	{
		if(ManaAmount == 0)
		{
			return string.Format("ManaAmount equals 0.");
		}

		if(AdditionalValue != null && AdditionalValue.HasAdditionalValue && AdditionalValue.SpecificTargetType == CARD_TARGET_TYPE.NONE)
		{
			return "AdditionalValue is set with a generic SpecificTargetType";
		}

		return string.Empty;
	}

	/// <summary>
	/// Any nonzero amount passes, negative included, whereas the damage, heal and draw checks
	/// require a positive amount.
	/// </summary>
	public override bool IsValid()
	{
		return ManaAmount != 0;
	}
}
