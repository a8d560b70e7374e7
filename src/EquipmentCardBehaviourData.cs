/*
 * Abstract asset that builds an equipment behaviour: AddBehaviour has the subclass create it
 * through CreateBehaviour, then initializes it with the card and returns it.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EquipmentCardBehaviourData : ScriptableObject
{
	public abstract string GetValidationMessage();

	protected EquipmentCardBehaviourData() { }

	public EquipmentCardBehaviour AddBehaviour(EquipmentCard card)
	{
		EquipmentCardBehaviour behaviour = CreateBehaviour(card);
		behaviour.Initialize(card);
		return behaviour;
	}

	protected abstract EquipmentCardBehaviour CreateBehaviour(EquipmentCard card);
}
