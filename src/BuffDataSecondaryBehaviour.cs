/*
 * Serializable buff settings: a base with duration, removal event and effects, extended with a
 * target type, then attribute or handicap payloads, plus a slot variant.
 */
using System;
using UnityEngine;

[Serializable]
public class BuffData
{
	[Header("Buff Parameters")]
	public int TurnCount = 1;
	public CardEventBehaviourType UnapplyEvent = CardEventBehaviourType.BattlePhaseEnd;
	public CardEffect ActivatedEffect;
	public CardEffect DeactivatedEffect;

	public BuffData() { }

	/// <summary>
	/// Defaults to no hint; the handicap variant overrides it to return its handicap's hint type.
	/// </summary>
	public virtual HintType GetHint()
	{
		return HintType.None;
	}
}

[Serializable]
public class BuffDataBoardCard : BuffData
{
	public CARD_TARGET_TYPE SpecificTargetType;

	public BuffDataBoardCard() { }
}

[Serializable]
public class BuffDataBoardCardAttribute : BuffDataBoardCard
{
	public AttackData Attack;
	public DefenseData Defense;
	public LifeData Life;
	public ManaData Mana;
	public bool DataMustBeSet;

	public BuffDataBoardCardAttribute() { }
}

[Serializable]
public class BuffDataBoardCardHandicap : BuffDataBoardCard
{
	public HandicapType Handicap;

	public BuffDataBoardCardHandicap() { }

	public override HintType GetHint()
	{
		return Handicap.HintType;
	}
}

[Serializable]
public class BuffDataSlot : BuffData
{
	public bool FreeSlotOnly;
	public BuffDataSlot() { }
}
