/*
 * Heals cards and heroes, both as an event behaviour and as a player-aimed effect through
 * IMustTarget, following the same path as the damage behaviour. DoExecute plays the configured
 * effect and the heal sound once, then collects one routine per target. In TargetMode Me the
 * target is the parent board card or the hero of HeroPlayerType; otherwise the targets come from
 * CardBehaviorPotentialTargetData's cards and hero flags. All collected routines go into one
 * ParallelizedMultiRoutines. HealCard holds the per-card rule, TargetType validation plus an
 * optional bonus, and is shared by DoExecute and ApplyOnTarget.
 */
using DG.Tweening;
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

// Apply an heal on a target.
public class CardEventBehaviourHeal : CardEventBehaviour<CardBehaviourEventHealData, EventHealData>, IMustTarget
{
    public CardEventBehaviourHeal()
    {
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

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        System.Text.StringBuilder built_str = new System.Text.StringBuilder();

        string target_type_text = string.Format("Target : {0}", LocalizationManager.GetLocalizedText("UCG_TargetCardOwnerType_" + CurrentBehaviorData.EventInstigatorOwnership.ToString()));
        built_str.AppendLine(target_type_text);

        string friendly_label = LocalizationManager.GetLocalizedText("UCG_Friendly");
        string target_label = LocalizationManager.GetLocalizedText("UCG_Target" + CurrentBehaviorData.TargetKind);
        target_label = StringHelper.SafeFormat(target_label, friendly_label);

        string str = StringHelper.SafeFormat(LocalizationManager.GetLocalizedText("UCG_Heal"), target_label, CurrentBehaviorData.HealAmount);
        built_str.AppendLine(str);

        return built_str.ToString();
    }

    protected override IEnumerable<Routine> DoExecute(CARD_SEX instigator_card_type)
    {
        List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

        // Play effect
        if (CurrentBehaviorData.Effect != null)
        {
            // The effect plays once, before any target is resolved, and completes before the heals
            // start.
            foreach (var sub in CardEffect.InstantiateAndRunEffect(CurrentBehaviorData.Effect, ParentCard, CardEffect.EffectDestructionOverride.UseDefault))
                yield return sub;
        }

        // The sound also plays once per execution; ApplyOnHero and ApplyOnTarget play none.
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Heal);

        if (CurrentBehaviorData.TargetMode == CARD_TARGET_MODE.Me)
        {
            if (ParentBoardCard != null)
                routine_list.Add(HealCard(ParentBoardCard));
            else
                routine_list.Add(BattleManager.Get.GetPlayerInfos(HeroPlayerType).Heal(CurrentBehaviorData.HealAmount, true));
        }
        else
        {
            CardBehaviorPotentialTargetData target_data = new CardBehaviorPotentialTargetData();
            PLAYER_TYPE player_type_to_use = PLAYER_TYPE.Nobody;

            // The side comes from the board card's owner when there is one, else from
            // HeroPlayerType.
            if (ParentBoardCard != null)
                player_type_to_use = ParentBoardCard.Owner;
            else
                player_type_to_use = HeroPlayerType;

            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(player_type_to_use), Board.Get.GetOtherBoardCards(player_type_to_use), CurrentBehaviorData, ParentBoardCard);

            // Each card gets its own HealCard routine; cards failing TargetType yield nothing.
            foreach (BoardCard board_card in target_data.TargetCardTable)
            {
                routine_list.Add(HealCard(board_card));
            }

            // Both hero flags are checked independently, so both heroes can be healed in one
            // execution.
            if (target_data.ItMustTargetOwnerHero)
                routine_list.Add(ApplyOnHero(OwnerInfos.Type));

            if (target_data.ItMustTargetOppositeHero)
                routine_list.Add(ApplyOnHero(OppositeInfos.Type));
        }

        // The routines are started side by side through a single yield.
        yield return new ParallelizedMultiRoutines(routine_list);
    }

    protected override EventHealData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        // No modifications => No real update for Data
        return null;
    }

    protected override EventHealData GetBuffedData(IEnumerable<EventHealData> data_table)
    {
        return new EventHealData(data_table);
    }

    /// <summary>
    /// Any player type other than the owner's, Nobody included, heals the opposite hero.
    /// </summary>
    public IEnumerable<Routine> ApplyOnHero(PLAYER_TYPE hero_player_type)
    {
        if (hero_player_type == OwnerInfos.Type)
        {
            foreach (var sub in OwnerInfos.Heal(CurrentBehaviorData.HealAmount, true))
                yield return sub;
        }
        else
        {
            foreach (var sub in OppositeInfos.Heal(CurrentBehaviorData.HealAmount, true))
                yield return sub;
        }
    }

    public IEnumerable<Routine> ApplyOnTarget(BoardCard target, BoardCardSlot target_slot)
    {
        foreach (var sub in HealCard(target))
            yield return sub;
    }

    private IEnumerable<Routine> HealCard(BoardCard card)
    {
        // A null card or one rejected by TargetType ends the routine without healing.
        if (card == null || !CurrentBehaviorData.TargetType.ValidateCard(card))
            yield break;

        // Example: HealAmount 4 with AdditionalAmount 2 and a card matching SpecificTargetType
        // gives 6; otherwise 4.
        int heal_amount = CurrentBehaviorData.HealAmount;

        if (CurrentBehaviorData.AdditionalValue != null
            && CurrentBehaviorData.AdditionalValue.HasAdditionalValue
            && CurrentBehaviorData.AdditionalValue.SpecificTargetType.ValidateCard(card))
        {
            heal_amount += CurrentBehaviorData.AdditionalValue.AdditionalAmount;
        }

        // PlayDefaultAnimation from the data decides the animation flag passed to Life.Heal.
        foreach (var sub in card.Life.Heal(heal_amount, true, CurrentBehaviorData.PlayDefaultAnimation))
            yield return sub;
    }

    #region IMustTarget

    /// <summary>
    /// The IMustTarget members are explicit and only forward to the inherited methods.
    /// </summary>
    bool IMustTarget.IsTargetValid(GameObject target, bool include_children_card)
    {
        return IsTargetValid(target, include_children_card);
    }

    bool IMustTarget.HasTarget(GameObject potential_target)
    {
        return HasTarget(potential_target);
    }

    bool IMustTarget.EffectCanBePlayed()
    {
        return EffectCanBePlayed();
    }

    #endregion // IMustTarget
}
