/// <summary>
/// All means both sides.
/// </summary>
public enum CARD_TARGET_BOARD_SIDE
{
	Owner,
	Opposite,
	All
}
