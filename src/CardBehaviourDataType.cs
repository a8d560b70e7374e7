using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public abstract class CardBehaviourDataType
{
	protected CardBehaviourDataType() { }

	public abstract void FillDescriptionHintTable(List<HintType> hint_table);
	public abstract string GetDescription(CardDescriptionBuilder.Formatter formatter, bool full_description);
	public abstract string GetDataValidationMessage();

	/// <summary>
	/// Returns only the fragment to append, not the combined string; it returns empty when the
	/// condition is false. No delimiter is added after one that ends the description already.
	/// </summary>
	protected string AddToDescription(string description, string text, bool condition, CardDescriptionBuilder.Formatter formatter)
	{
		string attributes = string.Empty;
		if (condition)
		{
			if (!string.IsNullOrEmpty(description) && !description.EndsWith(formatter.Delimiter))
			{
				attributes += formatter.Delimiter;
			}

			attributes += text;
		}
		return attributes;
	}

	/// <summary>
	/// Zero values are omitted. Positives get an explicit "+", e.g. 2 gives "+2 DMG" followed by
	/// the delimiter; negatives keep their own "-" sign. The trailing delimiter is always added.
	/// </summary>
	protected string AddBuffedAttributeToDescription(int attribute_value, string attribute_text, CardDescriptionBuilder.Formatter formatter)
	{
		string attributes = string.Empty;
		if (attribute_value != 0)
		{
			if (attribute_value > 0)
			{
				attributes += "+";
			}
			attributes += attribute_value + " " + formatter.Bold(attribute_text) + formatter.Delimiter;
		}
		return attributes;
	}
}
