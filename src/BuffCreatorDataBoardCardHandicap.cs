/// <summary>
/// Puts a handicap (frozen, paralyzed) on a board card until the buff ends.
/// </summary>
public class BuffCreatorDataBoardCardHandicap : BuffCreatorData<BuffBoardCardHandicap, BuffDataBoardCardHandicap>
{
}
