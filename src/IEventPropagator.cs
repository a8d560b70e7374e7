/// <summary>
/// Marks the objects that pass board events on to their executors (a board card or a slot).
/// </summary>
public interface IEventPropagator
{
}
