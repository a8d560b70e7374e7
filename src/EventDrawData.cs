/*
 * Card-draw event settings, merged from several records and validated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDrawData : BehaviourEventData
{
	public int DrawCardCount;
	public bool DrawSpecificCard;
	public string SpecificCardName;

	public EventDrawData() { }
	/// <summary>
	/// DrawCardCount is summed; the specific-card flag and name come from the last entry.
	/// </summary>
	public EventDrawData(IEnumerable<EventDrawData> data_table)
	{
		foreach (var data in data_table)
		{
			CopyDataValues(data);
			DrawCardCount += data.DrawCardCount;
			DrawSpecificCard = data.DrawSpecificCard;
			SpecificCardName = data.SpecificCardName;
		}
	}

	public override string GetDataValidationMessage()
	{
		if (DrawCardCount == 0)
		{
			return string.Format("DrawCardCount equals 0.");
		}

		return string.Empty;
	}

	/// <summary>
	/// The validation message flags only zero, but this requires a strictly positive count.
	/// </summary>
	public override bool IsValid()
	{
		return DrawCardCount > 0;
	}
}
