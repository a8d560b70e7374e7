/*
 * Event behaviour that adds a buff to its targets when its event fires. DoExecute refreshes the
 * buffed data, and for death and summon events it filters by the instigator's sex. In Me mode it
 * buffs its own card and slot. Otherwise it computes a target table from its owner's perspective
 * and buffs every target card and slot in parallel. After each card buff initialises, the
 * configured effect runs, paralysis buffs broadcast a frozen event and attribute buffs heal the
 * card. The target getters and IMustTarget members expose the base data and checks.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using SynoNix;
using System;

public class CardEventBehaviourAddBuff : CardEventBehaviour<CardBehaviourEventAddBuffData, EventAddBuffData>, IMustTarget
{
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
	/// Builds two lines: the localized text for who may instigate the event, then the localized
	/// target-mode text with the enemy label inserted.
	/// </summary>
	public override string GetDescription( CardDescriptionBuilder.Formatter formatter )
	{
        var builder = new StringBuilder();
        var message = string.Format("Target : {0}", LocalizationManager.GetLocalizedText("UCG_TargetCardOwnerType_" + CurrentBehaviorData.EventInstigatorOwnership.ToString()));
        builder.AppendLine(message);

        string enemy_label = LocalizationManager.GetLocalizedText("UCG_Enemy");

		string target_description = LocalizationManager.GetLocalizedText("UCG_Target" + CurrentBehaviorData.TargetMode.ToString());
		target_description = StringHelper.SafeFormat(target_description, enemy_label);
		builder.AppendLine(target_description);

		return builder.ToString();
	}

    protected override IEnumerable<SynoNix.Routine> DoExecute( CARD_SEX instigator_card_sex )
	{
        RefreshCurrentBuffedData();
        
        // Only these two events filter by sex; any other event applies the buff whatever the
        // instigator is.
        if ( CurrentBehaviorData.Event == CardEventBehaviourType.CardDie || CurrentBehaviorData.Event == CardEventBehaviourType.AnotherCardIsSummoned )
		{
			if ( !SexEqualSpecificType(instigator_card_sex, CurrentBehaviorData.EventInstigatorCardType) )
			{
				yield break;
			}
		}

		// The buff sound plays before targets are computed, so it plays even when the table turns
		// out empty.
		BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Buff);

		if( CurrentBehaviorData.TargetMode == CARD_TARGET_MODE.Me)
		{
            foreach( var routine in ApplyBuff(ParentBoardCard, LinkedBoardSlot)) {
                yield return routine;
            }
		}
		else
		{
            CardBehaviorPotentialTargetData target_data = new CardBehaviorPotentialTargetData();

            List<IEnumerable<SynoNix.Routine>> routine_list = new List<IEnumerable<SynoNix.Routine>>();

            // Without a board card, the hero player type given through SetupHeroPlayerType decides
            // which side counts as its own.
            PLAYER_TYPE player_type_to_use;
            if (ParentBoardCard != null)
            {
                player_type_to_use = ParentBoardCard.Owner;
            }
            else
            {
                player_type_to_use = HeroPlayerType;
            }

            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(player_type_to_use), Board.Get.GetOtherBoardCards(player_type_to_use), CurrentBehaviorData, ParentBoardCard);
            // Slots and cards get separate ApplyBuff calls, each passing null for the other
            // argument, so buffing a target card does not also buff its slot here.
            foreach ( BoardCardSlot target_slot in target_data.TargetSlotTable )
			{
                routine_list.Add(ApplyBuff(null, target_slot));
			}

			foreach ( BoardCard target in target_data.TargetCardTable )
			{
                
                routine_list.Add(ApplyBuff(target, null));

			}


            if ( target_data.ItMustTargetOwnerHero)
			{
                routine_list.Add(ApplyOnHero(this.OwnerInfos.Type));
			}

			if ( target_data.ItMustTargetOppositeHero) 
			{
                routine_list.Add(ApplyOnHero(this.OppositeInfos.Type));
			}

            // All collected routines run together, so buffs on several targets play out at the
            // same time rather than one after another.
            yield return new SynoNix.ParallelizedMultiRoutines(routine_list);
        }
    }

    protected override EventAddBuffData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        return null;
    }

    protected override EventAddBuffData GetBuffedData(IEnumerable<EventAddBuffData> data_table)
    {
        return new EventAddBuffData(data_table);
    }

    public IEnumerable<SynoNix.Routine> ApplyOnHero(PLAYER_TYPE hero_player_type) {
        Debug.LogError("TODO : Manage 'AddBuff' for Hero.");
        yield break;
    }

    public IEnumerable<SynoNix.Routine> ApplyOnTarget(BoardCard target, BoardCardSlot target_slot) {
        foreach (var routine in ApplyBuff(target, target_slot)) {
            yield return routine;
        }
    }

    /// <summary>
    /// A card is buffed only when it passes the target type rule, and a slot is buffed with no such
    /// check. When both are given, the card is handled first. A null buff from the creator skips
    /// every follow-up step for that target.
    /// </summary>
    private IEnumerable<SynoNix.Routine> ApplyBuff(BoardCard card, BoardCardSlot slot)
    {
        if( card != null && CurrentBehaviorData.TargetType.ValidateCard(card) )
        {

            var card_buff = Data.BuffCreatorData.AddBuffToCard(card);
            if (card_buff != null)
            {
                foreach (var routine in card_buff.InitializeOnTarget(card))
                {
                    yield return routine;
                }

                // Reloading here makes the card's event executors reflect the new buff before the
                // effect and the event broadcast below run.
                card.ReloadEventExecutors();

                var card_effect = CurrentBehaviorData.Effect;
                if (card_effect != null)
                {
                    foreach (var routine in CardEffect.InstantiateAndRunEffect(card_effect, card, CardEffect.EffectDestructionOverride.UseDefault))
                    {
                        yield return routine;
                    }
                }

                // A paralysis hint on the new buff broadcasts EnemyIsFrozen with the buffed card
                // as the instigator.
                if (card_buff.TempHint == HintType.Parallized)
                {
                    foreach (var routine in Board.Get.PropagateEvent(CardEventBehaviourType.EnemyIsFrozen, card, false))
                    {
                        yield return routine;
                    }
                }

                // Only attribute buffs heal, and only when the card has a Life component;
                // GetHealValue gives the amount.
                if (card.Life && card_buff as BuffBoardCardAttribute != null)
                {
                    foreach (var routine in card.Life.Heal(GetHealValue(card_buff as BuffBoardCardAttribute, card.Life.MinionPlayedCount), true, false))
                    {
                        yield return routine;
                    }
                }
            }
        }

        if(slot != null)
        {
            var slot_buff = Data.BuffCreatorData.AddBuffToSlot(slot);
            if (slot_buff != null)
            {
                foreach (var routine in slot_buff.InitializeOnTarget(slot))
                {
                    yield return routine;
                }

                slot.ReloadEventExecutors();
            }
        }
    }

    /// <summary>
    /// The heal equals the buff's max health bonus, multiplied by the minions-played count when the
    /// buff asks for it. A bonus of 2 with 3 minions played heals 6.
    /// </summary>
    private int GetHealValue( BuffBoardCardAttribute buff_attributes, int minion_played_count)
    {
        int heal = buff_attributes.CurrentData.Life.MaxHealth;
        if( buff_attributes.CurrentData.Life.ItMustMultiplyPointsPerMinionCount)
        {
            heal *= minion_played_count;
        }

        return heal;
    }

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
}
