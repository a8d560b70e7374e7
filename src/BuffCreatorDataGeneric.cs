using UnityEngine;

/// <summary>
/// Creates one buff component of _BUFF_TYPE_ on its target, holding this asset's data. A slot buff
/// (BuffDataSlot data) goes on slots only, every other buff on board cards only, so a behaviour that
/// passes both a card and its slot gets a single buff.
/// </summary>
public abstract class BuffCreatorData<_BUFF_TYPE_, _DATA_TYPE_> : BuffCreatorData
	where _BUFF_TYPE_ : Buff<_DATA_TYPE_>
	where _DATA_TYPE_ : BuffData
{
	public _DATA_TYPE_ Data;

	public override Buff AddBuffToCard(Card card)
	{
		return Data is BuffDataSlot ? null : AddBuff(card.gameObject);
	}

	public override Buff AddBuffToSlot(BoardCardSlot slot)
	{
		return Data is BuffDataSlot ? AddBuff(slot.gameObject) : null;
	}

	public override string GetValidationMessage()
	{
		return Data == null ? "There is no buff data." : string.Empty;
	}

	/// <summary>
	/// Every buff shares this data; its turn counter is its own.
	/// </summary>
	private Buff AddBuff(GameObject target)
	{
		_BUFF_TYPE_ buff = target.AddComponent<_BUFF_TYPE_>();
		buff.CurrentData = Data;
		return buff;
	}
}
