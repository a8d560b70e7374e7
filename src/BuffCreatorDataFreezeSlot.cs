/// <summary>
/// Locks a slot until the buff ends.
/// </summary>
public class BuffCreatorDataFreezeSlot : BuffCreatorData<BuffFreezeSlot, BuffDataSlot>
{
}
