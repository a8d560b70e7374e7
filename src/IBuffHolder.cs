/// <summary>
/// An object buffs can be put on (a board card or a slot).
/// </summary>
public interface IBuffHolder
{
	PLAYER_TYPE GetOwner();
}
