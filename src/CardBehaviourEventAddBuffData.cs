/// <summary>
/// Buff-adding event behaviour that adds a CardEventBehaviourAddBuff component to the card's
/// GameObject and gives it this data before initializing it with the card.
/// </summary>
public class CardBehaviourEventAddBuffData : CardBehaviourEventData<EventAddBuffData>
{
    public BuffCreatorData BuffCreatorData;

    public override void AddComponentToCard(Card card)
    {
        CardEventBehaviourAddBuff event_behavior = card.gameObject.AddComponent<CardEventBehaviourAddBuff>();

        event_behavior.SetData(this);
        event_behavior.Initialize(card);
    }
}
