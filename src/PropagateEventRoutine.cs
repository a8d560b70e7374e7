/*
 * Wraps the routines that Board.PropagateEvent yields for one event into a sequential routine, so
 * that sending an event can be waited on like any other step. The instigator may be null, as the
 * turn events pass it.
 */
using System.Collections.Generic;
using SynoNix;

public class PropagateEventRoutine : SequentialRoutine
{
    private readonly CardEventBehaviourType eventType;
    private readonly Card instigatorCard;
    private readonly bool propagateToInstigator;

    public PropagateEventRoutine(CardEventBehaviourType event_type, Card instigator, bool propagate_to_instigator)
    {
        eventType = event_type;
        instigatorCard = instigator;
        propagateToInstigator = propagate_to_instigator;

        Enumerator = Routine();
    }

    public override bool CanBeLogged
    {
        get
        {
            return true;
        }
    }

    private IEnumerator<Routine> Routine()
    {
        // This method contains no yield, so PropagateEvent is called from the constructor, and the
        // routines it returns are then walked as this sequence.
        return Board.Get.PropagateEvent(eventType, instigatorCard, propagateToInstigator).GetEnumerator();
    }

    public override string ToString()
    {
        return "PropagateEventRoutine -> " + eventType.ToString();
    }
}
