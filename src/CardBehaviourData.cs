/*
 * ScriptableObject base for card behaviours. The event flags default to false and
 * AddComponentToCard does nothing unless it is overridden. The generic subclass adds a typed Data
 * payload and reports that payload's validation.
 */
using UnityEngine;

public abstract class CardBehaviourData : ScriptableObject
{
    public virtual bool IsEventBehaviour
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsEventOfTypeInstant
    {
        get
        {
            return false;
        }
    }

    public virtual void AddComponentToCard(Card card)
    {

    }

    public virtual string GetValidationMessage()
    {
        return string.Empty;
    }
}

public abstract class CardBehaviourData<_DATA_TYPE_> : CardBehaviourData where _DATA_TYPE_ : CardBehaviourDataType
{
    public _DATA_TYPE_ Data;

    /// <summary>
    /// Null Data gives a fixed message. Otherwise a nested message gets the "Data error : " prefix,
    /// and an empty string means the data is valid.
    /// </summary>
    public override string GetValidationMessage()
    {
        if (Data == null)
        {
            return "Data is null !!!";
        }

        string data_message = Data.GetDataValidationMessage();

        if (!string.IsNullOrEmpty(data_message))
        {
            return "Data error : " + data_message;
        }

        return string.Empty;
    }
}
