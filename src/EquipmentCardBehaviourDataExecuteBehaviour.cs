/*
 * Equipment data that adds an EquipmentCardExecuteBehaviour component; validation requires an
 * event behaviour with only Instant events, and once those checks pass it returns the attached
 * data's own validation message.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentCardBehaviourDataExecuteBehaviour : EquipmentCardBehaviourDataWithBehaviour
{
	public override string GetValidationMessage()
	{
		if(BehaviourData == null)
		{
			return "There is no attached behaviour data.";
		}

		if(!BehaviourData.IsEventBehaviour)
		{
			return "A behaviour to be executed must be an event behaviour.";
		}

		if(!BehaviourData.IsEventOfTypeInstant)
		{
			return "An event behaviour to be executed must have only Instant type events.";
		}

		return BehaviourData.GetValidationMessage();
	}

	protected override EquipmentCardBehaviour AddComponentToCard(EquipmentCard card)
	{
		return card.gameObject.AddComponent<EquipmentCardExecuteBehaviour>();
	}
}
