/*
 * Adds mana to a hero when this event behaviour runs, and builds the localized text that describes
 * it. DoExecute first plays the configured effect. It then asks CardBehaviorPotentialTargetData,
 * fed with the acting player's board cards and the other side's cards, whether the owner hero or
 * the opposite hero is hit. ChangeMaxMana chooses between raising the maximum mana and the current
 * mana. The targeting getters only forward fields of CurrentBehaviorData. Buffs never alter this
 * data, since GetDataFromBuff returns null.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

// Add mana to a hero
public class CardEventBehaviourAddMana : CardEventBehaviour<CardBehaviourEventAddManaData, EventAddManaData>
{
    public CardEventBehaviourAddMana()
    {}

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        System.Text.StringBuilder built_str = new System.Text.StringBuilder();

        // The enum name of EventInstigatorOwnership is appended to the key, so every value of that
        // enum needs its own localization entry.
        string target_type_text = string.Format("Target : {0}", LocalizationManager.GetLocalizedText("UCG_TargetCardOwnerType_" + CurrentBehaviorData.EventInstigatorOwnership.ToString()));
        built_str.AppendLine(target_type_text);

        string friendly_label = LocalizationManager.GetLocalizedText("UCG_Friendly");
        // The target text key is built from the TargetKind name, then formatted with the friendly
        // label as its argument.
        string target_label = LocalizationManager.GetLocalizedText("UCG_Target" + CurrentBehaviorData.TargetKind);
        target_label = StringHelper.SafeFormat(target_label, friendly_label);

        // The mana text is built from the "UCG_AddMana" entry, with the target label and the mana
        // amount as its arguments.
        string str = StringHelper.SafeFormat(LocalizationManager.GetLocalizedText("UCG_AddMana"), target_label, CurrentBehaviorData.ManaAmount);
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

    protected override IEnumerable<Routine> DoExecute(CARD_SEX instigator_card_type)
    {
        // Play effect
        if (CurrentBehaviorData.Effect != null)
        {
            foreach (var sub in CardEffect.InstantiateAndRunEffect(CurrentBehaviorData.Effect, ParentCard, CardEffect.EffectDestructionOverride.UseDefault))
                yield return sub;
        }

        CardBehaviorPotentialTargetData target_data = new CardBehaviorPotentialTargetData();
        {
            // Nobody is only a starting value; both branches below overwrite it.
            PLAYER_TYPE player_type_to_use = PLAYER_TYPE.Nobody;

            // A behaviour on a board card resolves sides from that card's owner; without a board
            // card, HeroPlayerType decides which side counts as its own.
            if (ParentBoardCard != null)
                player_type_to_use = ParentBoardCard.Owner;
            else
                player_type_to_use = HeroPlayerType;

            // The own side's cards go first and the other side's second; only the hero flags set
            // here are used below.
            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(player_type_to_use), Board.Get.GetOtherBoardCards(player_type_to_use), CurrentBehaviorData, ParentBoardCard);

            // The owner hero is checked first, so if both flags were set only the owner would get
            // mana.
            if (target_data.ItMustTargetOwnerHero)
            {
                // ChangeMaxMana routes the amount to AddManaMax instead of AddMana, for both
                // heroes alike.
                if (CurrentBehaviorData.ChangeMaxMana)
                {
                    foreach (var sub in OwnerInfos.AddManaMax(CurrentBehaviorData.ManaAmount))
                        yield return sub;
                }
                else
                {
                    foreach (var sub in OwnerInfos.AddMana(CurrentBehaviorData.ManaAmount))
                        yield return sub;
                }
            }
            else if (target_data.ItMustTargetOppositeHero)
            {
                if (CurrentBehaviorData.ChangeMaxMana)
                {
                    foreach (var sub in OppositeInfos.AddManaMax(CurrentBehaviorData.ManaAmount))
                        yield return sub;
                }
                else
                {
                    foreach (var sub in OppositeInfos.AddMana(CurrentBehaviorData.ManaAmount))
                        yield return sub;
                }
            }
            else
            {
                // With neither hero flag set, no mana is given; the error is logged and the
                // routine ends normally.
                UnityEngine.Debug.LogError("'AddMana' EventBehavior can't select a 'Hero'.");
            }
        }
    }

    protected override EventAddManaData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        // No buff changes the mana data, so null is returned.
        return null;
    }

    protected override EventAddManaData GetBuffedData(IEnumerable<EventAddManaData> data_table)
    {
        return new EventAddManaData(data_table);
    }

    /// <summary>
    /// Starts from ManaAmount for a card that passes TargetType, and adds AdditionalAmount when
    /// AdditionalValue exists, has a value and its SpecificTargetType also accepts the card; e.g. 2
    /// + 1 = 3.
    /// </summary>
    private IEnumerable<Routine> AddManaOnCard(BoardCard card)
    {
        if (card != null && CurrentBehaviorData.TargetType.ValidateCard(card))
        {
            int mana_amount = CurrentBehaviorData.ManaAmount;

            if (CurrentBehaviorData.AdditionalValue != null
                && CurrentBehaviorData.AdditionalValue.HasAdditionalValue
                && CurrentBehaviorData.AdditionalValue.SpecificTargetType.ValidateCard(card))
            {
                mana_amount += CurrentBehaviorData.AdditionalValue.AdditionalAmount;
            }
        }

        yield break;
    }
}
