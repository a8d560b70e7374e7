/// <summary>
/// Why the last condition or placement check failed, and at which entry.
/// </summary>
public class CardConditionFailure
{
	public CARD_CONDITION_FAILURE_TYPE Type = CARD_CONDITION_FAILURE_TYPE.None;
	public int ConditionIndex = -1;
	public string CardName = string.Empty;
}
