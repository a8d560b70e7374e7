/// <summary>
/// Phases of a battle; Init is 0, so it is the default value.
/// </summary>
public enum BattlePhase
{
	Init,
	StartupSequence,
	Draft,
	Ready,
	PlayHand1,
	PlayHand2,
	PlayerSummon,
	Attack,
	CardUnlockSequence,
	EndupSequence
}
