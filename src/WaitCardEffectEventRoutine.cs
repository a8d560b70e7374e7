/*
 * Waits until the card's active mesh reports that one given effect event has ended, and completes
 * only for that event.
 */
using SynoNix;

public class WaitCardEffectEventRoutine : Routine
{
    private readonly CardEffectEvent effectEvent;

    private readonly CardMeshFlat cardMesh;

    public WaitCardEffectEventRoutine(Card card, CardEffectEvent effect_event)
    {
        effectEvent = effect_event;
        // The mesh is captured once so that Dispose unsubscribes from the same mesh. Listening
        // starts at construction, so an end reported before then is missed.
        cardMesh = card.ActiveCardMesh;
        cardMesh.OnEffectEnded += OnCardEffectEnded;
    }

    public override void Dispose()
    {
        cardMesh.OnEffectEnded -= OnCardEffectEnded;
    }

    private void OnCardEffectEnded(CardEffectEvent effect_event)
    {
        if (effect_event == effectEvent)
        {
            CallOnCompleted(true);
        }
    }

    public override string ToString()
    {
        return "WaitCardEffectEndRoutine : " + effectEvent.ToString();
    }
}
