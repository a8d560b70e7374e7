/*
 * Stores game progress as string key/value pairs in one file under Application.persistentDataPath.
 * The lazily built Instance loads that file on first use, or, if the file is missing, seeds a new
 * game with starting decks, tutorial flags and map progression. Every SaveValue rewrites the whole
 * file, and the typed getters parse the stored strings back with fixed fallbacks. The file holds
 * "key:value;" pairs passed through a character XOR, and the same XOR decodes them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using SynoNix;

[Serializable]
public class SaveManager
{
	private const char SAVE_MANAGER_ENCODING_KEY = 'Q';

	private static SaveManager SavingSystemInstance;
	public static SaveManager Instance
	{
		get 
		{
			if (SavingSystemInstance == null)
			{
				// The instance is stored before LoadFromFile runs, so the Instance calls made
				// while seeding a new game return this same object instead of building another
				// one.
				SavingSystemInstance = new SaveManager();

				// LoadFromFile returns false only when no save file existed.
				if (!SavingSystemInstance.LoadFromFile())
				{
					Debug.Log("New game -> Welcome player !");
				}
			}

			return SavingSystemInstance;
		}
	}

	public static string MapProgressionIndexKey = "map_progression_index";
	
	public static string MapZoneCount = "map_zone_count";
    public static string MapZoneEventCountPrefix = "map_zone_event_count_";

	public static string SelectedBattleKey = "map_current_event_name";

	public static string IsInExpertModeKey = "is_in_expert_mode";

	public static string MapCurrentZoneIndex = "map_current_zone_index";
	public static string MapCurrentEventIndex = "map_current_event_index";
	
	public static string LastEditedDeckKey = "last_edited_deck";
	public static string SelectedDeckKey = "selected_deck";
    
    public static string CheatNoIngameDialog = "cheat_no_ingame_dialog";
    public static string CheatLotOfManaUser = "cheat_lot_of_mana";
    public static string CheatLotOfManaAI = "cheat_lot_of_mana_ai";
    public static string CheatForcedPatternId = "cheat_forced_pattern_id";
    
	Dictionary<string, string> SavedKeyTable = new Dictionary<string, string>();

	public static string GetZoneStateKey(int zone_index) { return string.Format("zone_{0}_state", zone_index.ToString()); }
	public static string GetEventStateKey(int zone_index, int event_index) { return string.Format("event_{0}_{1}_state", zone_index.ToString(), event_index.ToString()); }
    public static string GetTutorialKey(TUTORIAL_TYPE tutorial_type) { return string.Format("tuto_{0}", (int)tutorial_type); }
    public static string GetTutorialKey(int tutorial_index) { return string.Format("tuto_{0}", tutorial_index); }

    public static string GetCardStatusKey(string card_name) { return string.Format("{0}_state", card_name); }

	public void Setup() {
		Debug.Log("SaveManager initialized.");
	}

	public void DeleteKey(string key_name) {
		SavedKeyTable.Remove(key_name);
	}

	public void SaveValue<T>(string key_name, T key_value) {

		if (SavedKeyTable.ContainsKey(key_name)) {
			// Values are kept as ToString text, so a bool is stored as "True" or "False", which
			// Boolean.TryParse reads back.
			SavedKeyTable[key_name] = key_value.ToString();
		} else {
			SavedKeyTable.Add(key_name, key_value.ToString());
		}

		SaveToFile();
	}

	public int GetSavedInt(string key_name) {
		
		string string_value;
        int integer_value;

		if (SavedKeyTable.TryGetValue(key_name, out string_value) && Int32.TryParse(string_value, out integer_value)) {
			return integer_value;
		}

		// -1 is returned both for a missing key and for text that is not an integer.
		return (-1);
	}

	public bool GetSavedBool(string key_name) {

		string string_value;
        bool bool_value;

		if (SavedKeyTable.TryGetValue(key_name, out string_value) && Boolean.TryParse(string_value, out bool_value)) {
			return bool_value;
		}

		return false;
	}
    
    /// <summary>
    /// The cheat getters ignore the key and always return false, 0 or an empty string.
    /// </summary>
    public bool GetSavedCheatBool(string key_name) { return false; }
    
    public int GetSavedCheatInteger(string key_name) { return 0; }
    
    public string GetSavedCheatString(string key_name) { return String.Empty; }

	public string GetSavedString(string key_name) {

		string string_value;
        
		if (SavedKeyTable.TryGetValue(key_name, out string_value)) {
			return string_value;
		}

		return String.Empty;
	}

	public void SaveToFile()
	{ 
		string path = Application.persistentDataPath + "/fc_data.dat";
		string current_save = String.Empty;
        
		// FileMode.Create truncates any existing file, so the file holds only the current table.
		FileStream file = new FileStream(path, FileMode.Create);
		
		using (StreamWriter sw = new StreamWriter(file))
		{
			foreach(KeyValuePair<string, string> entry in SavedKeyTable)
			{ 
				 // For example, a table holding selected_deck = 0 becomes "selected_deck:0;"
				 // before encoding.
				 current_save += String.Format("{0}:{1};", entry.Key, entry.Value);
			}
            
			sw.Write(GetXoredString(current_save));
			sw.Close();
			sw.Dispose();
		}

		file.Close(); 
	}


	private bool LoadFromFile()
	{
		string path = Application.persistentDataPath + "/fc_data.dat";
		StreamReader sr;

		if (System.IO.File.Exists(path)) 
		{
			sr = new StreamReader(path);
		} 
		else 
		{
			Debug.Log("Can't find/load save file.");
			// With no file, this path saves slot 0 as the selected deck, saves one unlocked deck
			// into slots 0 to 4, turns off two unlock tutorials, resets map progression and writes
			// the file.
			SaveManager.Instance.SaveValue(SaveManager.SelectedDeckKey, 0);
			DeckCardsData new_deck_cards_data;
			DeckHelper.UnlockCardsFromDeck(1000, out new_deck_cards_data);
			TutorialData.SetTutorialMustBeDisplayed(TUTORIAL_TYPE.NewCardsUnlocked, false);
			TutorialData.SetTutorialMustBeDisplayed(TUTORIAL_TYPE.OneCardUnlocked, false);

			DeckCardsData.SavePlayerDeckToFile(new_deck_cards_data, 0);
			DeckCardsData.SavePlayerDeckToFile(new_deck_cards_data, 1);
			DeckCardsData.SavePlayerDeckToFile(new_deck_cards_data, 2);
			DeckCardsData.SavePlayerDeckToFile(new_deck_cards_data, 3);
			DeckCardsData.SavePlayerDeckToFile(new_deck_cards_data, 4);

			MapProgression.Reset();
			SaveToFile();
			return false;
		}

		string full_string = GetXoredString(sr.ReadToEnd());
		// Empty entries, such as the one after the trailing ';', are dropped before each entry is
		// split into key and value.
		string[] shaddered_strings = full_string.Split(new string[1]{ ";" }, StringSplitOptions.RemoveEmptyEntries);
		
		int index = 0;

		sr.Close();
		sr.Dispose();

		SavedKeyTable.Clear();

		foreach (string current_string in shaddered_strings)
		{
			string[] key_strings = current_string.Split(new string[1]{ ":" }, StringSplitOptions.None);
			
			// The first part is the key and the second is the value; an entry without ':' makes
			// key_strings[1] throw.
			SavedKeyTable.Add(key_strings[0], key_strings[1]);
			index++;
		}

		return true;
	}

	string GetXoredString(string initial_string)
	{
		string xored_string = string.Empty;
			
		for (int index = 0; index < initial_string.Length; ++index)
		{
			char current_char = initial_string[index];
			// Newlines pass through unchanged. A warning is logged when one is read, or when XOR
			// with the key would turn a character into one.
			if (current_char != '\n')
			{
				current_char ^= SAVE_MANAGER_ENCODING_KEY;
			
				if (current_char == '\n')
				{
					Debug.LogWarning("SaveManager xor code generates '\n'.");
				}
			}
			else
			{
				Debug.LogWarning("SaveManager xor code must read an '\n'.");
			}
			
			xored_string += current_char;
		}
		
		return xored_string;
	}
}
