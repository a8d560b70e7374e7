using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A deck: its cards in order. Deck files hold one card asset name a line; a slot is read from
/// the player's data folder ("deck_{slot}.txt") and, when no such file was saved, from the
/// shipped resource "Decks/deck_{slot}" (the reward decks 1000 to 1004).
/// </summary>
public class DeckCardsData : ScriptableObject
{
	public List<CardData> Cards = new List<CardData>();

	/// <summary>
	/// Always gives a deck, empty when the slot has no file; returns false in that case. Names
	/// with no card asset are skipped.
	/// </summary>
	public static bool LoadPlayerDeckFromFile(int slot, out DeckCardsData deck_cards_data)
	{
		deck_cards_data = CreateInstance<DeckCardsData>();

		string deck_text = null;
		string deck_file_path = GetPlayerDeckFilePath(slot);

		if (File.Exists(deck_file_path))
		{
			deck_text = File.ReadAllText(deck_file_path);
		}
		else
		{
			TextAsset deck_asset = Resources.Load<TextAsset>(string.Format("Decks/deck_{0}", slot));

			if (deck_asset == null)
			{
				Debug.LogWarning(string.Format("Deck {0} can't be found.", slot));
				return false;
			}

			deck_text = deck_asset.text;
		}

		foreach (string line in deck_text.Split('\n'))
		{
			string card_name = line.Trim();

			if (card_name.Length == 0)
			{
				continue;
			}

			CardData card_data = Resources.Load<CardData>(CardData.GetCardResourceName(card_name));

			if (card_data == null)
			{
				Debug.LogWarning(string.Format("Deck {0} : card \"{1}\" can't be loaded.", slot, card_name));
				continue;
			}

			deck_cards_data.Cards.Add(card_data);
		}

		return true;
	}

	public static void SavePlayerDeckToFile(DeckCardsData deck_cards_data, int slot)
	{
		List<string> card_names = new List<string>();

		foreach (CardData card_data in deck_cards_data.Cards)
		{
			card_names.Add(card_data.name);
		}

		File.WriteAllLines(GetPlayerDeckFilePath(slot), card_names);
	}

	private static string GetPlayerDeckFilePath(int slot)
	{
		return string.Format("{0}/deck_{1}.txt", Application.persistentDataPath, slot);
	}
}
