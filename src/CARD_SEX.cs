/// <summary>
/// The card's type, shown through the localization key "card_type_" + name. Each type has the
/// same int as its CARD_TARGET_TYPE entry.
/// </summary>
public enum CARD_SEX
{
	None,
	Type01,
	Type02,
	Type03,
	Type04,
	Type05
}
