/*
 * Adds a CardEventBehaviourDraw component to the card, setting its data before initializing it.
 */
using UnityEngine;

public class CardBehaviourEventDrawData : CardBehaviourEventData<EventDrawData>
{
	public override void AddComponentToCard(Card card)
	{
		CardEventBehaviourDraw component = card.gameObject.AddComponent<CardEventBehaviourDraw>();
		component.SetData(this);
		component.Initialize(card);
	}
}
