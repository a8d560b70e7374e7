/*
 * Abstract asset type whose subclasses attach a buff to a card or board slot.
 */
using UnityEngine;

public abstract class BuffCreatorData : ScriptableObject
{
	public abstract Buff AddBuffToCard(Card card);
	public abstract Buff AddBuffToSlot(BoardCardSlot slot);

	public abstract string GetValidationMessage();
}
