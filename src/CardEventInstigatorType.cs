/// <summary>
/// Whose card raised an event, as seen from the card that receives it.
/// </summary>
public enum CardEventInstigatorType
{
	OwningCard,
	OwningPlayerAnyCards,
	OpponentAnyCards,
	AnyCards,
	SelfPlayer,
	EnemyPlayer
}
