/*
 * Stores per-character dialog display settings (bubble and text colours, text speed) in a list
 * held by a ScriptableObject, read from and written to a JSON resource named
 * dialog_character_parameters. Load must run before lookups because it creates the list.
 * GetParameters falls back to the first entry, and CreateParametersIfRequired appends an entry
 * with default values for a name not yet present.
 */
using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class DialogCharacterParameters
{
    public string CharacterName;
    public Color BubbleColor;
    public float TextSpeed;
    public Color TextColor = Color.black;

    public DialogCharacterParameters()
    {
        CharacterName = "Default";
        BubbleColor = Color.white;
        TextColor = Color.black;
        TextSpeed = 0.03f;
    }
}

[System.Serializable]
public class DialogCharacterParametersList : ExtendedList<DialogCharacterParameters>
{ }

[System.Serializable]
public class DialogCharacterParametersLibrary : ScriptableObject
{
    public DialogCharacterParametersList CharacterParametersTable;
    public bool ItIsLoaded = false;

    /// <summary>
    /// Exact, case-sensitive name match; an unknown name gets entry 0, which after Load finds no
    /// asset is the default entry.
    /// </summary>
    public DialogCharacterParameters GetParameters(string character_name)
    {
        foreach (DialogCharacterParameters character_parameters in CharacterParametersTable.CurrentList)
        {
            if (character_parameters.CharacterName == character_name)
                return character_parameters;
        }
        return CharacterParametersTable[0];
    }

    public bool CreateParametersIfRequired(string character_name)
    {
        foreach (DialogCharacterParameters character_parameters in CharacterParametersTable.CurrentList)
        {
            if (character_parameters.CharacterName == character_name)
                return false;
        }
        DialogCharacterParameters new_parameters = new DialogCharacterParameters();
        new_parameters.CharacterName = character_name;
        CharacterParametersTable.Add(new_parameters);
        return true;
    }

    public void Save()
    {
        // Writes into the project's Resources folder, the same resource Load reads by name.
        var stream = new FileStream(Application.dataPath + "/Resources/dialog_character_parameters.json", FileMode.Create);
        using (StreamWriter stream_writer = new StreamWriter(stream))
        {
            stream_writer.Write(JsonUtility.ToJson(CharacterParametersTable));
            stream_writer.Close();
            stream_writer.Dispose();
        }
        stream.Close();
    }

    public bool Load()
    {
        string json_content = string.Empty;

        TextAsset text_asset = Resources.Load("dialog_character_parameters") as TextAsset;

        CharacterParametersTable = new DialogCharacterParametersList();
        // Set even when no asset is found, so it records that Load ran, not that data was read.
        ItIsLoaded = true;

        if (text_asset != null)
        {
            json_content = text_asset.text;
        }
        else
        {
            CharacterParametersTable.Add(new DialogCharacterParameters());
            return false; ;
        }

        // Fills the freshly created list in place from the JSON that Save writes.
        JsonUtility.FromJsonOverwrite(json_content, CharacterParametersTable);

        return true;
    }
}
