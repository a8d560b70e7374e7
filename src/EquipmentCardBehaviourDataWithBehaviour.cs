/*
 * Base for equipment data carrying a CardBehaviourData: CreateBehaviour lets that data add its
 * component first, then adds the subclass's equipment component.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EquipmentCardBehaviourDataWithBehaviour : EquipmentCardBehaviourData
{
	public CardBehaviourData BehaviourData;

	protected EquipmentCardBehaviourDataWithBehaviour() { }

	protected override EquipmentCardBehaviour CreateBehaviour(EquipmentCard card)
	{
		// Outside the editor missing data throws; in the editor the data step is skipped and the
		// equipment component is still added.
		if (!Application.isEditor && BehaviourData == null)
		{
			throw new InvalidOperationException("EquipmentCardBehaviourDataExecuteBehaviour must have a BehaviourData");
		}

		if(BehaviourData != null)
		{
			BehaviourData.AddComponentToCard(card);
		}

		return AddComponentToCard(card);
	}

	protected abstract EquipmentCardBehaviour AddComponentToCard(EquipmentCard card);
}
