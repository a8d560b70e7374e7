/*
 * Translates text ids using XML text assets loaded from Resources. Setup fills a name-to-index
 * table from the localization index file. LoadLocalization fills an index-to-text table from the
 * file of the language stored in PlayerPrefs. GetLocalizedText runs both loads lazily on first
 * use, then maps an id to its index and that index to its text, falling back to the id itself. The
 * two public flags record which loads succeeded, and both tables are static and shared by every
 * caller.
 */
using System.Collections.Generic;
//Unity
using UnityEngine;
using System.Xml;

public class LocalizationManager
{
	#region ACCESSORS
	/// <summary>
	/// Scans every name loaded by Setup and returns those that begin with starting_text. It does
	/// not call Setup itself, so before Setup it returns an empty list; an empty prefix returns
	/// every name.
	/// </summary>
	public static void GetTextIndexesStartingWith(string starting_text,
													out List<string> text_index_table)
	{
		text_index_table = new List<string>();
		foreach (string current_key_string in TextIndexTable.Keys)
		{
			if (current_key_string.StartsWith(starting_text))
			{
				text_index_table.Add(current_key_string);
			}
		}
	}
	#endregion

	#region PUBLIC_METHODS
    public static bool Setup()
	{
		//Try to get the localization index file.
		string localization_index_filepath = "Localization/localization";
		TextAsset index_file = Resources.Load(localization_index_filepath) as TextAsset;
		if (index_file == null)
		{
			ItIsInitialized = false;
            return false;
		}

		//Load index.
		string xml_string = index_file.text;
		XmlDocument xmlDocument = new XmlDocument();
		// A null resolver keeps LoadXml from fetching any external DTD or entity that the text
		// refers to.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml_string);
		XmlNodeList symbols = xmlDocument.GetElementsByTagName("Symbol");
		
		// The table is rebuilt from scratch. A second symbol with the same name makes Add throw,
		// and a non-integer Index makes int.Parse throw; either leaves the table partly filled and
		// ItIsInitialized unchanged.
		TextIndexTable.Clear();
		foreach (XmlNode current_symbol_node in symbols)
		{
			// A symbol with no Index attribute is stored as -1, and one with no Name child is
			// stored under the empty string.
			int wanted_symbol_index = -1;
			string wanted_symbol_name = string.Empty;

			//Get symbol index.
			XmlAttribute indexNode = current_symbol_node.Attributes["Index"];
			if (indexNode != null)
			{
				wanted_symbol_index = int.Parse(indexNode.InnerText);
			}
				
			//Get symbol name.
			XmlNode nameNode = current_symbol_node["Name"];
			if (nameNode != null)
			{
				wanted_symbol_name = nameNode.InnerText;
			}

			//Store it.
			TextIndexTable.Add(wanted_symbol_name, wanted_symbol_index);
		}

		ItIsInitialized = true;
		return true;
	}

	public static bool LoadLocalization()
	{
		string xml_filename;

		//Determine language to use.
		if (PlayerPrefs.GetInt("LocalizationLanguage", -1) == -1)
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.French:
				{
					PlayerPrefs.SetInt("LocalizationLanguage", (int)LANGUAGE_TYPE.French);
					break;
				}

				default:
				{
					PlayerPrefs.SetInt("LocalizationLanguage", (int)LANGUAGE_TYPE.English);
					break;
				}
			}
		}
		LANGUAGE_TYPE wanted_language = (LANGUAGE_TYPE)PlayerPrefs.GetInt("LocalizationLanguage", -1);
		// Any stored value that is not French falls through the default label to the English file.
		switch (wanted_language)
		{
			case LANGUAGE_TYPE.English:
			default:
				xml_filename = "english";
				break;

			case LANGUAGE_TYPE.French:
				xml_filename = "french";
				break;
		}

		//Try to get the localization file.
		string localization_filepath = "Localization/" + xml_filename;
		TextAsset localization_file = Resources.Load(localization_filepath) as TextAsset;

		//Load localization.
		string xml_string = localization_file != null ? localization_file.text : null;
		// If the file is missing, the previous translations stay in place, because the table is
		// cleared only after the file is found.
		if (xml_string == null)
		{
			ItHasLoadedLocalization = false;
			return false;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml_string);
		XmlNodeList text_localization_table = xmlDocument.GetElementsByTagName("Localization");

		TranslatedTextTable.Clear();
		foreach (XmlNode text_node in text_localization_table)
		{
			int current_text_index = -1;
			string current_translated_text = string.Empty;

			//Get node index.
			XmlAttribute indexNode = text_node.Attributes["Index"];
			if (indexNode != null)
			{
				current_text_index = int.Parse(indexNode.InnerText);
			}
				
			//Get node text.
			XmlNode textNode = text_node["Text"];
			if (textNode != null)
			{
				current_translated_text = textNode.InnerText;
			}

			//Store it.
			TranslatedTextTable.Add(current_text_index, current_translated_text);
		}

		ItHasLoadedLocalization = true;
		return true;
	}

	/// <summary>
	/// For example, "menu_zone_2_name" indexed as 17 returns the text stored under 17. An unknown
	/// id, or a known id with no translation, comes back unchanged; a null or empty id returns an
	/// empty string.
	/// </summary>
	public static string GetLocalizedText(string text_id)
	{
		if (string.IsNullOrEmpty(text_id))
		{
			return string.Empty;
		}

		//Setup.
		if (ItIsInitialized == false)
		{
			Setup();
		}

		if (ItIsInitialized == true)
		{
			if (ItHasLoadedLocalization == false)
			{
				LoadLocalization();
			}

			if (TextIndexTable.ContainsKey(text_id))
			{
				//Get Text Index.
				int text_index = TextIndexTable[text_id];

				//Get translated text.
				string translated_text;
				if (TranslatedTextTable.TryGetValue(text_index, out translated_text))
				{
					return translated_text;
				}
				else
				{
					if (Application.isEditor)
					{
						Debug.Log("-> Text \"" + text_id + "\" has no translation.");
					}
					return text_id;
				}
			}
		}

		if (Application.isEditor)
        {
			Debug.Log("-> Text \"" + text_id + "\" is not localized.");
		}

		return text_id;
	}
	#endregion

	#region DATA_MEMBERS
    public static bool ItIsInitialized = false;
    public static bool ItHasLoadedLocalization = false;

	private static Dictionary<string, int> TextIndexTable = new Dictionary<string, int>();
	private static Dictionary<int, string> TranslatedTextTable = new Dictionary<int, string>();
	#endregion
}
