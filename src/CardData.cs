using UnityEngine;

/// <summary>
/// Card asset: what every card shows and costs. The prefab holds the Card component (BoardCard or
/// EquipmentCard) that InstantiateCard copies and fills with this data.
/// </summary>
public class CardData : ScriptableObject
{
	public string Name;
	public CARD_SEX Sex;
	public int PowerValue;

	/// <summary>
	/// HintType names shown beside the zoomed card.
	/// </summary>
	public string[] TempHints = new string[0];

	public CardBehaviourManaData ManaData;

	public Texture PortraitTextureOverride;
	public CardEffect InvocationEffect;

	[Header("Prefab")]
	public Card CardPrefab;

	/// <summary>
	/// Card assets are loaded from Resources under "Cards/", e.g. "Cards/card_012".
	/// </summary>
	public static string GetCardResourceName(string card_name)
	{
		return "Cards/" + card_name;
	}

	/// <summary>
	/// Every caller passes 1; no card data varies with the level, so it is not read.
	/// </summary>
	public Card InstantiateCard(int level)
	{
		Card card = Instantiate(CardPrefab);
		card.Initialize(this);

		return card;
	}
}
