using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every card the deck builder can show: the card assets card_000 to card_139 that exist.
/// </summary>
public static class DeckBuilderCardDataLibrary
{
	public static List<DeckBuilderCardData> CardDataTable = new List<DeckBuilderCardData>();

	public static void LoadCardData()
	{
		CardDataTable.Clear();

		// Same range and zero padding as DeckHelper.LockAllCards.
		for (int i = 0; i < 140; ++i)
		{
			CardData card_data = Resources.Load<CardData>(CardData.GetCardResourceName(string.Format("card_{0}", i.ToString("000"))));

			if (card_data != null)
			{
				CardDataTable.Add(new DeckBuilderCardData(card_data));
			}
		}
	}

	public static DeckBuilderCardData GetCardDataByName(string card_name)
	{
		return CardDataTable.Find(delegate(DeckBuilderCardData data) { return data.Data.name == card_name; });
	}

	/// <summary>
	/// Each copy in the deck takes one from its card's available count.
	/// </summary>
	public static void UpdateCardDataAvailableCount(DeckCardsData deck_cards_data)
	{
		ResetCardDataAvailableCount();

		foreach (CardData card_data in deck_cards_data.Cards)
		{
			DeckBuilderCardData data = GetCardDataByName(card_data.name);

			if (data != null)
			{
				data.Use();
			}
		}
	}

	public static void ResetCardDataAvailableCount()
	{
		foreach (DeckBuilderCardData data in CardDataTable)
		{
			data.AvailableCount = DeckBuilderCardData.MaxCopyCount;
		}
	}

	/// <summary>
	/// Pending quick-zoom pulses are dropped when a page is rebuilt.
	/// </summary>
	public static void ResetAllScheduledEffects()
	{
		foreach (DeckBuilderCardData data in CardDataTable)
		{
			data.ItMustQuickZoom = false;
		}
	}

	/// <summary>
	/// Ascending by the chosen value, cards of equal value in asset name order. Equipment cards
	/// have no attack nor health and count 0 there.
	/// </summary>
	public static void SortLibrary(LIBRARY_FILTER_TYPE filter_type)
	{
		CardDataTable = CardDataTable.OrderBy(data => GetFilterValue(data, filter_type)).ThenBy(data => data.Data.name).ToList();
	}

	private static int GetFilterValue(DeckBuilderCardData data, LIBRARY_FILTER_TYPE filter_type)
	{
		BoardCardData board_card_data = data.Data as BoardCardData;

		switch (filter_type)
		{
			case LIBRARY_FILTER_TYPE.Attack:
				return board_card_data != null ? board_card_data.AttackData.Data.AttackPoints : 0;
			case LIBRARY_FILTER_TYPE.Health:
				return board_card_data != null ? board_card_data.LifeData.Data.MaxHealth : 0;
			default:
				return data.GetManaCost();
		}
	}
}
