/// <summary>
/// Failure kinds; None is what CardConditionFailure.Type starts with.
/// </summary>
public enum CARD_CONDITION_FAILURE_TYPE
{
	None,
	Attribute
}
