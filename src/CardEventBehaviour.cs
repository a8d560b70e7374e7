/*
 * Generic base for card behaviours that fire on game events. Execute filters an incoming event by
 * instigator ownership, event type, non-manual targeting, data validity and the board card's
 * handicap, then delegates to the subclass's DoExecute. Targeting questions are answered by
 * building a CardBehaviorPotentialTargetData table from both board sides. That table is seen from
 * the parent card, a picked card, a picked hero or the turn player. These questions are whether
 * the effect can be played and whether an object is a valid or possible target. The class also
 * copies itself onto other cards and adds its event to description hints.
 */
using System;
using System.Collections.Generic;
using SynoNix;
using UnityEngine;

public abstract class CardEventBehaviour<_DATA_TYPE_, _DATA_ITEM_TYPE_> : CardBehaviour<_DATA_TYPE_, _DATA_ITEM_TYPE_>, ICardEventBehaviour, IExecuteOnEvent, IClonable<ICardEventBehaviour>, ICardDescriptor
	where _DATA_TYPE_ : CardBehaviourEventData<_DATA_ITEM_TYPE_>
	where _DATA_ITEM_TYPE_ : BehaviourEventData
{
    #region Public Methods

    /// <summary>
    /// True when the configured target kind requires a board target; subclasses may override it.
    /// </summary>
    public virtual bool NeedsBoardCardTarget
    {
        get { return CurrentBehaviorData.TargetKind.NeedsBoardTarget(); }
    }

    public CardEventBehaviourType GetEvent()
	{
		return CurrentBehaviorData.Event;
	}

	/// <summary>
	/// Passing null makes HasTarget skip the picked-object checks and compute targets from the
	/// parent board card or, without one, from the turn player's side.
	/// </summary>
	public bool EffectCanBePlayed()
	{
		return HasTarget(null);
	}

    /// <summary>
    /// Yields nothing unless every filter passes, so it can be iterated for any event. Behaviours
    /// in manual target mode never run from this method.
    /// </summary>
    public IEnumerable<SynoNix.Routine> Execute( CardEventInstigatorType instigator_type, CardEventBehaviourType game_event, Card instigator_card )
	{
		if( CurrentBehaviorData.EventInstigatorOwnership == CardEventInstigatorType.AnyCards || CurrentBehaviorData.EventInstigatorOwnership == instigator_type )
		{
			if (game_event == CurrentBehaviorData.Event && CurrentBehaviorData.TargetMode != CARD_TARGET_MODE.Manual)
            {
                if (CurrentBehaviorData.IsValid())
			    {
				    bool can_execute = true;

				    // A handicap on the parent board card can block event effects; with no board
				    // card or no handicap, execution goes ahead.
				    if (ParentBoardCard != null && ParentBoardCard.Handicap != null)
				    {
					    can_execute = ParentBoardCard.Handicap.CanTriggerEventEffects;
				    }

				    if (can_execute)
				    {
                        // DoExecute plays the configured effect itself. Without an instigator
                        // card, CARD_SEX.None is passed to DoExecute.
                        foreach (var routine in DoExecute(instigator_card != null ? instigator_card.CardData.Sex : CARD_SEX.None))
                        {
                            yield return routine;
                        }
				    }
			    }
            }
        }
	}
    #endregion
    #region Abstract Public Methods
    public abstract CARD_TARGET_MODE GetTargetMode();
    public abstract CARD_TARGET_BOARD_SIDE GetTargetBoardSide();

    public abstract CARD_TARGET_KIND GetTargetKind();

    public abstract CARD_TARGET_TYPE GetTargetType();

    protected abstract IEnumerable<SynoNix.Routine> DoExecute( CARD_SEX instigator_card_type );

    #endregion

    #region Protected Methods

    /// <summary>
    /// Any sex matches when the target type is NONE or below. Otherwise the two enum values must be
    /// numerically equal: a sex with value 2 matches only target type 2.
    /// </summary>
    public bool SexEqualSpecificType( CARD_SEX sex, CARD_TARGET_TYPE target_type)
	{
		// if target type is none
		if (target_type <= CARD_TARGET_TYPE.NONE)
		{
			return true;
		}

		// type are >= 1
		return (int)sex - 1 == (int)target_type - 1;
	}

    #endregion

    #region IExecuteOnEvent

    public bool CanBeExecutedOn(GameObject target)
    {
        return HasTarget(target);
    }

    /// <summary>
    /// Checks run in order. The kind-specific switch may accept or reject outright. Next, a hero
    /// picker is accepted when the kind allows heroes and the side rule matches the hero's player.
    /// Last, a card mesh must pass both the type rule and the side rule.
    /// </summary>
    public bool IsTargetValid(GameObject target, bool include_children_card)
    {
        BoardHeroPickingInfos heroComponentTarget = target.GetComponentInChildren<BoardHeroPickingInfos>();
        BoardCardSlot slotTargetComponent = target.GetComponentInParent<BoardCardSlot>();
        CARD_TARGET_KIND targetKind = this.GetTargetKind();

        switch(targetKind)
        {
            case CARD_TARGET_KIND.EmptySlot:
                {
                    if( slotTargetComponent != null && 
                        slotTargetComponent.IsFree &&
                        slotTargetComponent.IsLocked == false)
                    {
                        return true;
                    }
                    break;
                }
            // MinionAndSlot accepts any object with no hero picker beneath it, before the side and
            // type rules are consulted.
            case CARD_TARGET_KIND.MinionAndSlot:
                {
                    if( heroComponentTarget == null )
                        return true;
                    break;
                }
            // These two kinds only reject the parent board card itself; any other object falls
            // through to the hero and card checks.
            case CARD_TARGET_KIND.MinionsExceptMe:
            case CARD_TARGET_KIND.CharactersExceptMe:
                {
                    if(target.GetComponentInParent<BoardCard>() == this.ParentBoardCard )
                    {
                        return false;
                    }
                    break;
                }
        }

        if (heroComponentTarget != null && targetKind.AcceptHero() && CurrentBehaviorData.TargetBoardSide.ValidateOwner(this.ParentCard.Owner, heroComponentTarget.PlayerType)) {
            return true;
        }

        // With include_children_card the caller can pass a slot or another parent object instead
        // of the mesh itself.
        CardMeshBoard card = include_children_card ? target.GetComponentInChildren<CardMeshBoard>() : target.GetComponent<CardMeshBoard>();
        return card != null && 
               CurrentBehaviorData.TargetType.ValidateCard(card.ParentCard) && 
               CurrentBehaviorData.TargetBoardSide.ValidateOwner(this.ParentCard.Owner, card.ParentCard.Owner);
    }

    /// <summary>
    /// Returns true as soon as the computed table holds any card or slot, or requires either hero.
    /// The picked object does not have to be in the table: it only sets which side counts as its
    /// own when the behaviour has no parent board card.
    /// </summary>
    public bool HasTarget(GameObject potential_target)
    {
        CardBehaviorPotentialTargetData target_data = new CardBehaviorPotentialTargetData();
        BoardCard potential_board_card = null;
        BoardHeroPickingInfos potential_target_hero = null;

        if ( potential_target)
        {
            // Me target ? Exit early
            if ( CurrentBehaviorData.TargetMode == CARD_TARGET_MODE.Me)
            {
                BoardCardSlot potential_card_slot = potential_target.GetComponent<BoardCardSlot>();
                if ( potential_card_slot != null && potential_card_slot.IsFree && !potential_card_slot.IsLocked )
                {
                    return true;
                }
            }
            potential_board_card = potential_target.GetComponentInChildren<BoardCard>();
            potential_target_hero = potential_target.GetComponentInChildren<BoardHeroPickingInfos>();
        }

        // Perspective priority is the parent board card, then the picked card, then the picked
        // hero's player, then the current turn player.
        if (ParentBoardCard != null)
        {
            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(ParentBoardCard.Owner), Board.Get.GetOtherBoardCards(ParentBoardCard.Owner), CurrentBehaviorData, ParentBoardCard);
        }
        else if (potential_board_card != null)
        {
            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(potential_board_card.Owner), Board.Get.GetOtherBoardCards(potential_board_card.Owner), CurrentBehaviorData, potential_board_card);
        } else if (potential_target_hero != null)
        {
            
            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(potential_target_hero.PlayerType), Board.Get.GetOtherBoardCards(potential_target_hero.PlayerType), CurrentBehaviorData, null);
        }
        else
        {
            target_data.ComputeEventBehaviorTargetTable(Board.Get.GetBoardCards(BattleManager.TurnPlayerType), Board.Get.GetOtherBoardCards(BattleManager.TurnPlayerType), CurrentBehaviorData, null);
        }
        if (target_data.ItMustTargetOppositeHero || target_data.ItMustTargetOwnerHero || target_data.TargetCardTable.Count > 0 || target_data.TargetSlotTable.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Card

    public override void FillDescriptionHintTable(List<HintType> hint_table)
	{
		base.FillDescriptionHintTable(hint_table);

		// The event name is parsed as a HintType of the same name; when the result is
		// HintType.None nothing is added.
		HintType event_hint_type = EnumHelper.ParseEnum<HintType>( CurrentBehaviorData.Event.ToString()  );
		if (event_hint_type != HintType.None)
		{
			hint_table.Add(event_hint_type);
		}
	}

	#endregion

    /// <summary>
    /// These explicit interface members forward to the base methods, so callers holding only the
    /// interface can set up the behaviour.
    /// </summary>
    void ICardEventBehaviour.Initialize(Card parent_card, BoardCardSlot linked_board_slot)
    {
        Initialize(parent_card, linked_board_slot);
    }

    void ICardEventBehaviour.SetupHeroPlayerType(PLAYER_TYPE hero_player_type)
    {
        SetupHeroPlayerType(hero_player_type);
    }


    /// <summary>
    /// Adds a behaviour of the same runtime type to the target card (its mesh, or the slot holding
    /// it, as equipment targets are), then copies the data, effect and event so the clone reacts
    /// like the source.
    /// </summary>
    public ICardEventBehaviour CloneTo(GameObject target)
    {
        System.Type behaviour_type = this.GetType();

        // The card is reached through a CardMeshBoard under the target, which CanBeClonedTo checks
        // for, so call CanBeClonedTo first.
        Card parent_card = target.GetComponentInChildren<CardMeshBoard>().ParentCard;

        var cloned_component = parent_card.gameObject.AddComponent(behaviour_type);

        var cloned_behaviour = cloned_component as CardEventBehaviour<_DATA_TYPE_, _DATA_ITEM_TYPE_>;

        // Data is set before Initialize, and Effect and Event are written onto the clone's current
        // data after it.
        cloned_behaviour.SetData(Data);

        cloned_behaviour.Initialize(parent_card, target.GetComponent<BoardCardSlot>());

        cloned_behaviour.CurrentBehaviorData.Effect = CurrentBehaviorData.Effect;
        cloned_behaviour.CurrentBehaviorData.Event = CurrentBehaviorData.Event;
        
        // The card's event executors are reloaded so the new component takes part in event
        // dispatch; textures are regenerated only in play mode.
        parent_card.ReloadEventExecutors();

        if (Application.isPlaying)
        {
            TextureGenerator.Get.GenerateCardTexturesDeferred(parent_card);
        }

        return cloned_behaviour;
    }

    public bool CanBeClonedTo(GameObject target)
    {
        return target != null && target.GetComponentInChildren<CardMeshBoard>() != null;
    }
}
