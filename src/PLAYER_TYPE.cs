/// <summary>
/// The two sides of a battle. User is 0, the default of every field of this type; Nobody is only a
/// placeholder that is always overwritten.
/// </summary>
public enum PLAYER_TYPE
{
	User,
	AI,
	Nobody
}
