/*
 * Event data for behaviours that add a buff. Its validation always passes, and its copying
 * constructor merges a sequence of entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventAddBuffData : BehaviourEventData
{
    public EventAddBuffData()
    {
    }
    
    /// <summary>
    /// Each entry overwrites every copied field, so the last entry's values remain. An empty
    /// sequence leaves the default values.
    /// </summary>
    public EventAddBuffData(IEnumerable<EventAddBuffData> data_table)
    {
        foreach (EventAddBuffData data_to_copy in data_table)
        {
            CopyDataValues(data_to_copy);
        }
    }

    public override string GetDataValidationMessage()
    {
        return string.Empty;
    }

    public override bool IsValid()
    {
        return true;
    }
}
