using System.Collections.Generic;

public class BoardCardData : CardData
{
	public CardBehaviourAttackData AttackData;
	public CardBehaviourDefenseData DefenseData;
	public CardBehaviourLifeData LifeData;

	/// <summary>
	/// Each entry adds its behaviour component to the card in BoardCard.Initialize.
	/// </summary>
	public List<CardBehaviourData> EventBehaviours = new List<CardBehaviourData>();
}
