/// <summary>
/// Kinds of board object a card can target, from empty slots to characters.
/// </summary>
public enum CARD_TARGET_KIND
{
	EmptySlot,
	Hero,
	Minions,
	MinionsExceptMe,
	Characters,
	CharactersExceptMe,
	MinionAndSlot
}
