/// <summary>
/// Twelve rules numbered 0 to 11 in declaration order; AttributeFilter, value 0, is the default of
/// any field.
/// </summary>
public enum PLACEMENT_RULE_TYPE
{
	AttributeFilter,
	Hero,
	LeftMostEmptyAISlot,
	LeftMostAIMinionInFrontOfEmptyUserSlot,
	RandomEmptyUserSlot,
	RandomEmptyAISlot,
	RandomEmptyAISlotFrontOfLockedUserSlot,
	RandomEmptyUserSlotFrontOfEmptyAISlot,
	RandomEmptyAISlotFrontOfUserEmptySlot,
	RandomEmptyAISlotFrontOfUserMinion,
	Highest,
	Lowest
}
