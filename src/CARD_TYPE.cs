/// <summary>
/// Types from Minion up show attack and health.
/// </summary>
public enum CARD_TYPE
{
	Equipment,
	Minion
}
