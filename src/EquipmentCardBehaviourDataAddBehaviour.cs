/*
 * Equipment data that adds an EquipmentCardAddBehaviourToBoardCard component; validation requires
 * attached data that is an event behaviour with no Instant events, and returns the first message
 * that applies.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentCardBehaviourDataAddBehaviour : EquipmentCardBehaviourDataWithBehaviour
{
	public override string GetValidationMessage()
	{
		if (BehaviourData == null)
		{
			return "There is no attached behaviour data.";
		}

		if (!BehaviourData.IsEventBehaviour)
		{
			return "A behaviour to be executed must be an event behaviour.";
		}

		if (BehaviourData.IsEventOfTypeInstant)
		{
			return "An event behaviour to be added must not have any Instant type events.";
		}

		return string.Empty;
	}

	protected override EquipmentCardBehaviour AddComponentToCard(EquipmentCard card)
	{
		return card.gameObject.AddComponent<EquipmentCardAddBehaviourToBoardCard>();
	}
}
