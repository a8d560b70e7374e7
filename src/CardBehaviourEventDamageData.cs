/*
 * Adds a CardEventBehaviourDamage component to the card, setting its data before initializing it.
 */
using UnityEngine;

public class CardBehaviourEventDamageData : CardBehaviourEventData<EventDamageData>
{
	public override void AddComponentToCard(Card card)
	{
		CardEventBehaviourDamage component = card.gameObject.AddComponent<CardEventBehaviourDamage>();
		component.SetData(this);
		component.Initialize(card);
	}
}
