/// <summary>
/// One value per tutorial; the int is part of its save key, so values must not change.
/// </summary>
public enum TUTORIAL_TYPE
{
	MapIntroduction,
	MapZone,
	NewCardsUnlocked,
	OneCardUnlocked,
	DeckBuilderIntroduction,
	BattleStep1,
	BattleStep2,
	BattleStep3,
	BattleStep4
}
