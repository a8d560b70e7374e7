/// <summary>
/// Board events that card behaviours and buffs react to; the names are localization keys too.
/// </summary>
public enum CardEventBehaviourType
{
	Instant,
	Battlecry,
	Deathrattle,
	BattlePhaseEnd,
	BeginPlayerTurn,
	EndPlayerTurn,
	BeforeMinionAttack,
	AfterMinionAttack,
	MakeDamage,
	Damaged,
	CardDie,
	IsHealed,
	AnotherCardIsSummoned,
	EnemyIsFrozen
}
