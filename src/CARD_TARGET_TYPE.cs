/// <summary>
/// NONE (0) accepts any card type; Type01 to Type05 have the ints of the matching CARD_SEX values.
/// </summary>
public enum CARD_TARGET_TYPE
{
	NONE,
	Type01,
	Type02,
	Type03,
	Type04,
	Type05
}
