/*
 * Describes a dialog as up to three character names and an ordered list of steps, built either
 * from localization entry strings or from JSON stored as a Resources asset. Each entry string is
 * split on underscores: field 3 selects the speaker and fields 4 to 6 give the left, right and
 * alt-right postures, so every entry needs at least seven fields. Save writes to any path, while
 * Load reads only by asset name from Resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class DialogDescription : ScriptableObject
{
    public string LeftCharacterName;
    public string RightCharacterName;
    public string AltRightCharacterName;

    public DialogContentStepExtendedList ContentStepTable;

    public bool ItUseLocalization = true;

    // Load and Save Functions
    public void AddStepFromString(string text_to_use)
    {
        DialogContentStep new_step = new DialogContentStep();

        string[] splitted_string = text_to_use.Split('_');

        new_step.LeftPosture = splitted_string[4];
        new_step.RightPosture = splitted_string[5];
        new_step.AltRightPosture = splitted_string[6];
        // Example: field 3 "R" with field 5 "None" makes AltRight the speaker; any field 3 other
        // than "R" gives Left.
        if(splitted_string[3] == "R")
        {
            if (new_step.RightPosture != "none" && new_step.RightPosture != "None")
            {
                new_step.Speaker = DIALOG_CONTENT_STEP_SPEAKER.Right;
            }
            else 
            {
                new_step.Speaker = DIALOG_CONTENT_STEP_SPEAKER.AltRight;
            }
        }
        else
        {
            new_step.Speaker = DIALOG_CONTENT_STEP_SPEAKER.Left;
        }
        
        // The whole entry string is stored, including the fields already parsed above.
        new_step.DialogText = text_to_use;

        ContentStepTable.Add(new_step);
    }

    public static void CreateFromLocalizationEntryTable(List<string> localization_entry_table, out DialogDescription dialog_description)
    {
        dialog_description = CreateInstance<DialogDescription>();
        dialog_description.ItUseLocalization = true;
        dialog_description.ContentStepTable = new DialogContentStepExtendedList();

        foreach (string entry in localization_entry_table)
        {
            string[] splitted_entry_name = entry.Split('_');
            string[] splitted_character_name;

            // Each name comes from the first entry whose slot is not none, as the part of field 4,
            // 5 or 6 before the first '-', so "A-b" gives "A"; a name still "none" is replaced by
            // a later entry's.
            if (dialog_description.LeftCharacterName == null || string.Equals(dialog_description.LeftCharacterName, "none", System.StringComparison.OrdinalIgnoreCase))
            {
                splitted_character_name = splitted_entry_name[4].Split('-');
                dialog_description.LeftCharacterName = splitted_character_name[0];
            }

            if (dialog_description.RightCharacterName == null || string.Equals(dialog_description.RightCharacterName, "none", System.StringComparison.OrdinalIgnoreCase))
            {
                splitted_character_name = splitted_entry_name[5].Split('-');
                dialog_description.RightCharacterName = splitted_character_name[0];
            }

            if (dialog_description.AltRightCharacterName == null || string.Equals(dialog_description.AltRightCharacterName, "none", System.StringComparison.OrdinalIgnoreCase))
            {
                splitted_character_name = splitted_entry_name[6].Split('-');
                dialog_description.AltRightCharacterName = splitted_character_name[0];
            }

            dialog_description.AddStepFromString(entry);
        }
    }

    public static bool Load(string filename, out DialogDescription dialog_description)
    {
        var json_content = string.Empty;

        // Only the file name without extension is used, so the asset must sit at the root of a
        // Resources folder.
        TextAsset text_asset = Resources.Load(Path.GetFileNameWithoutExtension(filename)) as TextAsset;

        if (text_asset != null)
        {
            json_content = text_asset.text;
        }
        else
        {
            // Null and false when no TextAsset exists under that name.
            dialog_description = null;
            return false; ;
        }

        dialog_description = CreateInstance<DialogDescription>();

        JsonUtility.FromJsonOverwrite(json_content, dialog_description);

        return true;
    }

    public static void Save(DialogDescription dialog_description, string filename)
    {
        // FileMode.Create replaces any existing file at this path.
        var stream = new FileStream(filename, FileMode.Create);
        using (StreamWriter stream_writer = new StreamWriter(stream))
        {
            stream_writer.Write(JsonUtility.ToJson(dialog_description));
            stream_writer.Close();
            stream_writer.Dispose();
        }
        stream.Close();
    }
}
