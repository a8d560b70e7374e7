/*
 * Adds a CardEventBehaviourHeal component to the card, setting its data before initializing it.
 */
using UnityEngine;

public class CardBehaviourEventHealData : CardBehaviourEventData<EventHealData>
{
	public override void AddComponentToCard(Card card)
	{
		CardEventBehaviourHeal component = card.gameObject.AddComponent<CardEventBehaviourHeal>();
		component.SetData(this);
		component.Initialize(card);
	}
}
