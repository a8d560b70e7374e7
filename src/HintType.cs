/// <summary>
/// Keyword hints shown beside a card; the names are localization keys ("UCG_Hint" + name). None is
/// what EnumHelper.ParseEnum returns for an event without a hint, and Battlecry and Deathrattle are
/// the event names that get one.
/// </summary>
public enum HintType
{
	None,
	Initiative,
	Splash,
	Pierce,
	WindFury,
	AntiHero,
	Taunt,
	Ripost,
	DivineShield,
	Parallized,
	Freeze,
	Battlecry,
	Deathrattle
}
