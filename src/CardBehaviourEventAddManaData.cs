/*
 * Adds a CardEventBehaviourAddMana component to the card's GameObject, giving it this data before
 * initializing it with the card.
 */
using UnityEngine;

public class CardBehaviourEventAddManaData : CardBehaviourEventData<EventAddManaData>
{
	public override void AddComponentToCard(Card card)
	{
		CardEventBehaviourAddMana component = card.gameObject.AddComponent<CardEventBehaviourAddMana>();
		component.SetData(this);
		component.Initialize(card);
	}
}
