/*
 * Serializable base for event behaviour settings: which event triggers it, who may instigate it,
 * the effect it runs, and how its targets are chosen. Descriptions, hints and validation messages
 * are empty by default, and each subclass supplies IsValid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class BehaviourEventData : CardBehaviourDataType
{
    [Header("Main parameters")]
    public CardEventBehaviourType Event;
    public CardEventInstigatorType EventInstigatorOwnership;
    public CARD_TARGET_TYPE EventInstigatorCardType;
    public CardEffect Effect;

    [Header("Target parameters")]
    public CARD_TARGET_MODE TargetMode;
    public CARD_TARGET_BOARD_SIDE TargetBoardSide;
    public CARD_TARGET_KIND TargetKind;
    public CARD_TARGET_TYPE TargetType;

    public abstract bool IsValid();

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter, bool full_description)
    {
        return string.Empty;
    }

    public override string GetDataValidationMessage()
    {
        return string.Empty;
    }

    /// <summary>
    /// Assigns all eight trigger and target fields from another entry. EventAddBuffData's sequence
    /// constructor relies on this to merge entries.
    /// </summary>
    public void CopyDataValues(BehaviourEventData data_to_copy)
    {
        Event = data_to_copy.Event;
        EventInstigatorOwnership = data_to_copy.EventInstigatorOwnership;
        EventInstigatorCardType = data_to_copy.EventInstigatorCardType;
        Effect = data_to_copy.Effect;

        TargetMode = data_to_copy.TargetMode;
        TargetBoardSide = data_to_copy.TargetBoardSide;
        TargetKind = data_to_copy.TargetKind;
        TargetType = data_to_copy.TargetType;
    }
}
