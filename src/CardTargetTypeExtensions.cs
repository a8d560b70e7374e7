/// <summary>
/// Extension predicates that tell, for a CARD_TARGET_KIND, whether it admits the hero, the acting
/// card itself, minions, or a minion-or-slot choice, and whether a board target must be picked.
/// Each is a switch with a default branch, so any kind not named in a case gets that default.
/// </summary>
public static class CardTargetTypeExtensions
{
	public static bool AcceptHero(this CARD_TARGET_KIND target_kind)
	{
		switch (target_kind)
		{
			default:
				return false;
			case CARD_TARGET_KIND.Characters:
			case CARD_TARGET_KIND.CharactersExceptMe:
			case CARD_TARGET_KIND.Hero:
				return true;
		}
	}

	/// <summary>
	/// Unlike the others, this default is true, so unlisted kinds such as Minions or Characters
	/// accept the card itself.
	/// </summary>
	public static bool AcceptMe(this CARD_TARGET_KIND target_kind)
	{
		switch (target_kind)
		{
			case CARD_TARGET_KIND.MinionsExceptMe:
			case CARD_TARGET_KIND.CharactersExceptMe:
			case CARD_TARGET_KIND.Hero:
			case CARD_TARGET_KIND.EmptySlot:
				return false;
			default:
				return true;
		}
	}

	public static bool AcceptMinions(this CARD_TARGET_KIND target_kind)
	{
		switch (target_kind)
		{
			case CARD_TARGET_KIND.Minions:
			case CARD_TARGET_KIND.MinionsExceptMe:
			case CARD_TARGET_KIND.Characters:
			case CARD_TARGET_KIND.CharactersExceptMe:
			case CARD_TARGET_KIND.MinionAndSlot:
				return true;
			default:
				return false;
		}
	}

	public static bool AcceptMinionsOrSlot(this CARD_TARGET_KIND target_kind)
	{
		switch (target_kind)
		{
			case CARD_TARGET_KIND.MinionAndSlot:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// EmptySlot counts as needing a board target even though it holds no minion.
	/// </summary>
	public static bool NeedsBoardTarget(this CARD_TARGET_KIND target_kind)
	{
		switch (target_kind)
		{
			case CARD_TARGET_KIND.Minions:
			case CARD_TARGET_KIND.MinionsExceptMe:
			case CARD_TARGET_KIND.Characters:
			case CARD_TARGET_KIND.CharactersExceptMe:
			case CARD_TARGET_KIND.Hero:
			case CARD_TARGET_KIND.EmptySlot:
			case CARD_TARGET_KIND.MinionAndSlot:
				return true;
			default:
				return false;
		}
	}
}
