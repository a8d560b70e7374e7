/// <summary>
/// Adds attack, defense, life and mana values to a board card until the buff ends.
/// </summary>
public class BuffCreatorDataBoardCardAttribute : BuffCreatorData<BuffBoardCardAttribute, BuffDataBoardCardAttribute>
{
}
