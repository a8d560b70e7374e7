/*
 * Deals damage to, or destroys, cards and heroes, both as an event behaviour and as a player-aimed
 * effect through IMustTarget. DoExecute plays the damage sound and then collects one routine per
 * target. In TargetMode Me that target is the parent board card or, without one, the hero of
 * HeroPlayerType; otherwise the cards and hero flags come from CardBehaviorPotentialTargetData.
 * Every collected routine is handed over together in one ParallelizedMultiRoutines. DamageCard
 * holds the per-card rule shared by DoExecute and ApplyOnTarget: validate, destroy or add any
 * bonus, play the effect, then let the card's Defense take the damage.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

// Apply damage on a target.
public class CardEventBehaviourDamage : CardEventBehaviour<CardBehaviourEventDamageData, EventDamageData>, IMustTarget
{
    public CardEventBehaviourDamage()
    {}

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

        string enemy_label = LocalizationManager.GetLocalizedText("UCG_Enemy");
        string target_label = LocalizationManager.GetLocalizedText("UCG_Target" + CurrentBehaviorData.TargetKind);
        // Unlike the heal and mana texts, the target label is formatted with the enemy label.
        target_label = StringHelper.SafeFormat(target_label, enemy_label);

        string str = StringHelper.SafeFormat(LocalizationManager.GetLocalizedText("UCG_Damage"), target_label, CurrentBehaviorData.DamageAmount);
        built_str.AppendLine(str);

        return built_str.ToString();
    }


    protected override IEnumerable<Routine> DoExecute(CARD_SEX instigator_card_type)
    {
        // Routines are collected as unstarted enumerables so they can be run side by side instead
        // of one after another.
        List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

        // Played once per execution, before any target is resolved.
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.GiveDamage);

        if (CurrentBehaviorData.TargetMode == CARD_TARGET_MODE.Me)
        {
            if (ParentBoardCard != null)
                routine_list.Add(DamageCard(ParentBoardCard));
            else
                routine_list.Add(BattleManager.Get.GetPlayerInfos(HeroPlayerType).TakeDamage(CurrentBehaviorData.DamageAmount, CurrentBehaviorData.DamageType));
        }
        else
        {
            CardBehaviorPotentialTargetData target_data = new CardBehaviorPotentialTargetData();
            PLAYER_TYPE player_type_to_use = PLAYER_TYPE.Nobody;

            if (ParentBoardCard != null)
                player_type_to_use = ParentBoardCard.Owner;
            else
                player_type_to_use = HeroPlayerType;

            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(player_type_to_use), Board.Get.GetOtherBoardCards(player_type_to_use), CurrentBehaviorData, ParentBoardCard);

            // Each card gets its own DamageCard routine; cards rejected by TargetType simply yield
            // nothing.
            foreach (BoardCard board_card in target_data.TargetCardTable)
            {
                routine_list.Add(DamageCard(board_card));
            }

            // Both hero flags are checked independently, so both heroes can be damaged in one
            // execution.
            if (target_data.ItMustTargetOwnerHero)
                routine_list.Add(ApplyOnHero(OwnerInfos.Type));

            if (target_data.ItMustTargetOppositeHero)
                routine_list.Add(ApplyOnHero(OppositeInfos.Type));
        }

        // One yield hands over the whole list, so timing across targets is left to
        // ParallelizedMultiRoutines.
        yield return new ParallelizedMultiRoutines(routine_list);
    }

    protected override EventDamageData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        // No modifications => No real update for Data
        return null;
    }

    protected override EventDamageData GetBuffedData(IEnumerable<EventDamageData> data_table)
    {
        return new EventDamageData(data_table);
    }

    /// <summary>
    /// Any player type other than the owner's, Nobody included, damages the opposite hero.
    /// </summary>
    public IEnumerable<Routine> ApplyOnHero(PLAYER_TYPE hero_player_type)
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DamageSpell);

        if (hero_player_type == OwnerInfos.Type)
        {
            foreach (var sub in OwnerInfos.TakeDamage(CurrentBehaviorData.DamageAmount, CurrentBehaviorData.DamageType))
                yield return sub;
        }
        else
        {
            foreach (var sub in OppositeInfos.TakeDamage(CurrentBehaviorData.DamageAmount, CurrentBehaviorData.DamageType))
                yield return sub;
        }
    }

    public IEnumerable<Routine> ApplyOnTarget(BoardCard target, BoardCardSlot target_slot)
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DamageSpell);

        foreach (var sub in DamageCard(target))
            yield return sub;
    }

    private IEnumerable<Routine> DamageCard(BoardCard card)
    {
        if (card != null && CurrentBehaviorData.TargetType.ValidateCard(card))
        {
            // MustDestroy skips the amount, the bonus, the effect and Defense, and destroys the
            // card through its Life.
            if (CurrentBehaviorData.MustDestroy)
            {
                foreach(var sub in card.Life.Destroy())
                    yield return sub;
            }
            else
            {
                // Example: DamageAmount 3 with AdditionalAmount 2 and a card matching
                // SpecificTargetType gives 5; a card that does not match takes 3.
                int damage_amount = CurrentBehaviorData.DamageAmount;

                if (CurrentBehaviorData.AdditionalValue != null
                    && CurrentBehaviorData.AdditionalValue.HasAdditionalValue
                    && CurrentBehaviorData.AdditionalValue.SpecificTargetType.ValidateCard(card))
                {
                    damage_amount += CurrentBehaviorData.AdditionalValue.AdditionalAmount;
                }

                // Play effect first so it can be behind the damage indicator
                CardEffect effect = CurrentBehaviorData.Effect ?? OptionsManager.Instance.EffectOptions.EventDamageEffect;
                // The behaviour's own effect wins; otherwise the global EventDamageEffect option
                // is used, and with both null no effect plays.
                if (effect != null)
                {
                    foreach (var sub in CardEffect.InstantiateAndRunEffect(effect, ParentCard, CardEffect.EffectDestructionOverride.UseDefault))
                        yield return sub;
                }

                // ParentBoardCard is passed as the damage source and is null when the behaviour
                // does not sit on a board card.
                foreach (var sub in card.Defense.DefendDamage(damage_amount, CurrentBehaviorData.DamageType, ParentBoardCard))
                    yield return sub;
            }
        }
    }

    #region IMustTarget

    /// <summary>
    /// The IMustTarget members are explicit and only forward to the inherited methods of the same
    /// name.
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
