using System.Collections.Generic;
using SynoNix;

/// <summary>
/// A component of a card or slot that answers board events with routines.
/// </summary>
public interface IExecuteOnEvent
{
	IEnumerable<Routine> Execute(CardEventInstigatorType instigator, CardEventBehaviourType event_type, Card instigator_card);
}
