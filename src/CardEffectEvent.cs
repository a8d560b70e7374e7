/// <summary>
/// Card effect events; EndAttack is 0, so it is the default value.
/// </summary>
public enum CardEffectEvent
{
	EndAttack,
	StartIdle
}
