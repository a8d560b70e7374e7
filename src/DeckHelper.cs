/*
 * Static helpers that write card status values through SaveManager, using -1 for the value
 * LockAllCards stores and 0 for a card a deck has unlocked.
 */
using UnityEngine;

public class DeckHelper
{
	public static void LockAllCards()
	{
		// Covers the keys built from card_000 through card_139.
		for (int i = 0; i < 140; ++i)
		{
            string key = SaveManager.GetCardStatusKey(string.Format("card_{0}", i.ToString("000")));

			SaveManager.Instance.SaveValue<int>(key, -1);
		}
	}

    public static bool UnlockCardsFromDeck(int deck_index, out DeckCardsData deck_cards_data)
    {
        bool new_cards_unlocked = false;

        // The card pool cannot be edited directly. Don't unlock anything
        if (deck_index >= 1000 && deck_index <= 1004)
        {
            // Only decks 1000 to 1004 are loaded; each of their cards still at -1 is set to 0, and
            // the loaded deck is then saved into slot 0.
            if (DeckCardsData.LoadPlayerDeckFromFile(deck_index, out deck_cards_data))
            {
                foreach (var card in deck_cards_data.Cards)
                {
                    if (SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey(card.name)) == -1)
                    {
                        SaveManager.Instance.SaveValue<int>(SaveManager.GetCardStatusKey(card.name), 0);
                        new_cards_unlocked = true;
                    }
                }

                DeckCardsData.SavePlayerDeckToFile(deck_cards_data, 0);
            }
        }
        else
        {
            deck_cards_data = ScriptableObject.CreateInstance<DeckCardsData>();
        }

        // True if at least one card changed from -1 to 0; false for an out-of-range index or a
        // failed load.
        return new_cards_unlocked;
    }
}
