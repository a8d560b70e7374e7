/*
 * Saves a deck to a numbered slot and loads it back, checking card order and duplicates survive
 * and that an unsaved slot fails to load. The static constructor points GAME_DATA_DIR at a fresh
 * temporary folder, so saves from other runs cannot be found there.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DeckCardsDataTests
{
	static DeckCardsDataTests()
	{
		// Before anything touches Application, so the saved decks land in a folder of their own.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "deck_cards_data_tests_" + Guid.NewGuid().ToString("N")));
	}

	[Fact]
	public void DeckSavedToSlotLoadsBackInOrder()
	{
		// NewCard registers each card under its resource name so loading can find it again by
		// name.
		CardData first = NewCard("card_900");
		CardData second = NewCard("card_901");

		DeckCardsData deck = ScriptableObject.CreateInstance<DeckCardsData>();
		deck.Cards.Add(first);
		deck.Cards.Add(second);
		// The repeated card checks that duplicates keep their place in the saved list.
		deck.Cards.Add(first);

		DeckCardsData.SavePlayerDeckToFile(deck, 7);

		DeckCardsData loaded;
		Assert.True(DeckCardsData.LoadPlayerDeckFromFile(7, out loaded));
		Assert.Equal(new[] { first, second, first }, loaded.Cards);

		DeckCardsData missing;
		Assert.False(DeckCardsData.LoadPlayerDeckFromFile(8, out missing));
		// A failed load still gives a deck, with no cards.
		Assert.Empty(missing.Cards);
	}

	private static CardData NewCard(string name)
	{
		CardData card_data = ScriptableObject.CreateInstance<BoardCardData>();
		card_data.name = name;
		Resources.Register(CardData.GetCardResourceName(name), card_data);
		return card_data;
	}
}
