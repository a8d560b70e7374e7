/// <summary>
/// How a card picks its target: manually, itself, by board position, or randomly.
/// </summary>
public enum CARD_TARGET_MODE
{
	Manual,
	Me,
	Front,
	Adjacent,
	AdjacentToFront,
	Random
}
