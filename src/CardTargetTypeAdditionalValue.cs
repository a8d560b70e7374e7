/*
 * Serializable settings pairing a specific card target type with an optional extra amount.
 */
using System;

[Serializable]
public class CardTargetTypeAdditionalValue
{
	public bool HasAdditionalValue;
	public CARD_TARGET_TYPE SpecificTargetType;
	public int AdditionalAmount;
}
