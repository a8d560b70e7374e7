/*
 * Draws cards from the deck of the card's owner, or spawns one named card, after playing the
 * configured effect. The targeting getters forward data fields. NeedsBoardCardTarget is false,
 * since no board card has to be chosen. GetDataFromBuff returns null, so buffs leave the draw data
 * as it is.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

// Draw cards from the deck of the card's owner.
public class CardEventBehaviourDraw : CardEventBehaviour<CardBehaviourEventDrawData, EventDrawData>
{
    public CardEventBehaviourDraw()
    {
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        System.Text.StringBuilder built_str = new System.Text.StringBuilder();

        string target_type_text = string.Format("Target : {0}", LocalizationManager.GetLocalizedText("UCG_TargetCardOwnerType_" + CurrentBehaviorData.EventInstigatorOwnership.ToString()));
        built_str.AppendLine(target_type_text);

        // Here the target label is a fixed localized entry rather than one built from TargetKind.
        string target_label = LocalizationManager.GetLocalizedText("UCG_PLACEHOLDER_01");
        
        string str = StringHelper.SafeFormat(LocalizationManager.GetLocalizedText("UCG_DrawCard"), target_label, CurrentBehaviorData.DrawCardCount);
        built_str.AppendLine(str);

        return built_str.ToString();
    }

    public override CARD_TARGET_MODE GetTargetMode()
    {
        return CurrentBehaviorData.TargetMode;
    }

    public override CARD_TARGET_BOARD_SIDE GetTargetBoardSide()
    {
        return CurrentBehaviorData.TargetBoardSide;
    }

    public override CARD_TARGET_KIND GetTargetKind()
    {
        return CurrentBehaviorData.TargetKind;
    }

    public override CARD_TARGET_TYPE GetTargetType()
    {
        return CurrentBehaviorData.TargetType;
    }

    /// <summary>
    /// Drawing acts on a deck, not on a card on the board, so no board card target is required.
    /// </summary>
    public override bool NeedsBoardCardTarget
    {
        get
        {
            return false;
        }
    }

    protected override IEnumerable<Routine> DoExecute(CARD_SEX instigator_card_type)
    {
        // Play effect
        if (CurrentBehaviorData.Effect != null)
        {
            foreach (var sub in CardEffect.InstantiateAndRunEffect(CurrentBehaviorData.Effect, ParentCard, CardEffect.EffectDestructionOverride.UseDefault))
                yield return sub;
        }

        Deck deck = null;
        // The deck is that of the card's owner, whoever's turn it is.
        deck = Board.Get.GetDeck(OwnerInfos.Type);

        // With DrawSpecificCard set, exactly one card is spawned by SpecificCardName and
        // DrawCardCount is ignored.
        if (CurrentBehaviorData.DrawSpecificCard)
        {
            yield return new SpawnSpecificCardRoutine(deck, CurrentBehaviorData.SpecificCardName);
        }
        else
        {
            // One DrawCardRoutine per count, yielded in sequence; a count of 0 or below draws
            // nothing. Example: DrawCardCount 2 runs two draws from the same deck.
            for (int i = 0; i < CurrentBehaviorData.DrawCardCount; i++)
            {
                yield return new DrawCardRoutine(deck, false);
            }
        }
    }

    protected override EventDrawData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        // No modifications => No real update for Data
        return null;
    }

    protected override EventDrawData GetBuffedData(IEnumerable<EventDrawData> data_table)
    {
        return new EventDrawData(data_table);
    }
}
