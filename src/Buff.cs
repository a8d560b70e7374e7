/*
 * Buffs are components that attach to a buff holder, which is either a card or a board slot.
 * InitializeOnTarget records the holder, applies the subclass's change and runs the data's
 * activation effect. Board events then reach Execute, which counts matching events. Once the count
 * reaches the data's turn limit, Execute plays the loss sound, tears down the effects and calls
 * Terminate, which undoes the subclass's change. CloneTo copies a buff onto another card or slot
 * as a fresh component that shares the same data object.
 */
using SynoNix;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class Buff : MonoBehaviour, IExecuteOnEvent, IClonable< Buff >, ICardDescriptor
{
    //------------------------------

    //let's use one place for the following stuff
    public IBuffHolder BuffHolder { get; protected set; }
    public EquipmentCard ParentEquipmentCard { get; private set; }

    public abstract HintType TempHint { get; }

    public abstract void SetTurnCounter( int turn_counter_value = 0 );
    public abstract void         SetDataTurnCounter( int turn_counter_value );
    public abstract IEnumerable<Routine> ActivateEffect( IBuffHolder target );

    public abstract IEnumerable<Routine> Execute( CardEventInstigatorType instigator, CardEventBehaviourType event_type, Card instigator_card );

    public abstract string GetDescription(CardDescriptionBuilder.Formatter formatter);
    public abstract void   FillDescriptionHintTable( List< HintType > hint_table );
    public CardEventBehaviourType UnApplyEvent = CardEventBehaviourType.BattlePhaseEnd;
    public abstract EquipmentCardTarget GetTarget();
    public abstract Buff CloneTo(GameObject target);

    public IEnumerable<Routine> InitializeOnTarget(IBuffHolder target)
    {
        BuffHolder = target;
        InitializeOnTargetInternal();
        foreach( var routine in ActivateEffect( BuffHolder ) )
        {
            yield return routine;
        }
    }

    public virtual void InitializeOnEquipmentCard( EquipmentCard parent_equipment_card )
    {
        ParentEquipmentCard = parent_equipment_card;
    }

    public virtual bool CanBeClonedTo( GameObject target )
    {
        // The target passes if it or any of its parents carries an IBuffHolder component.
        return target.GetComponentInParent<IBuffHolder>() != null;
    }

    protected abstract void InitializeOnTargetInternal();

    protected void Terminate()
    {
        // Unity defers the destruction of a component until the end of the frame, so
        // TerminateInternal still runs with this buff's data intact.
        Destroy( this );
        TerminateInternal();
    }

    protected abstract void TerminateInternal();
}

/// <summary>
/// Adds the data-driven behaviour on top of the base class. It counts unapply events, keeps the
/// activation effect alive while the buff lasts, and copies itself onto new targets.
/// </summary>
public abstract class Buff< _DATA_TYPE_ > : Buff where _DATA_TYPE_ : BuffData
{
    public _DATA_TYPE_ CurrentData { get; set; }

    public override HintType TempHint
    {
        get
        {
            return this.CurrentData.GetHint();
        }
    }

    public override void SetTurnCounter(int turn_counter_value = 0)
    {
        turnCounter = turn_counter_value;
    }
    public override void SetDataTurnCounter(int turn_counter_value)
    {
        endTurnCounter = turn_counter_value;
    }

    public override IEnumerable<Routine> ActivateEffect(IBuffHolder target)
    {
        Card board_card = target as Card;

        // This overwrites any limit set earlier through SetDataTurnCounter, because activation
        // always reloads the limit from the data.
        endTurnCounter = CurrentData.TurnCount;


        {
            if (CurrentData.ActivatedEffect != null && board_card != null)
            {
                // ForceKeep keeps the effect alive until Execute destroys it explicitly on expiry.
                // The reference is kept in activeEffect for that purpose.
                activeEffect = CardEffect.InstantiateEffect
                (
                    CurrentData.ActivatedEffect, board_card, CardEffect.EffectDestructionOverride.ForceKeep
                );
                foreach (var routine in CardEffect.RunEffect(activeEffect))
                {
                    yield return routine;
                }
            }
        }

    }

    public override void InitializeOnEquipmentCard( EquipmentCard parent_equipment_card )
    {
        base.InitializeOnEquipmentCard( parent_equipment_card );
    }

    //some logic is identical with BuffSlot
    public override Buff CloneTo(GameObject target)
    {
        Type buff_type = GetType();

        BoardCardSlot target_slot = target.GetComponent<BoardCardSlot>();
        Card target_card = target_slot.AttachedCard;
        if (target_card == null)
        {
            throw new InvalidOperationException("buff target is not a card");
        }

        // The new component has the same runtime subclass as this one. Its CurrentData is the same
        // object, not a copy, so any change to it shows on both buffs.
        Buff<_DATA_TYPE_> buff = target_card.gameObject.AddComponent(buff_type) as Buff<_DATA_TYPE_>;

        buff.turnCounter = 0;

        buff.UnApplyEvent = UnApplyEvent;
        buff.CurrentData = CurrentData;

        // The card has to rescan its executors, or the new component would receive no events.
        target_card.ReloadEventExecutors();

        return buff;
    }

    /// <summary>
    /// turnCounter counts the unapply events seen so far, and endTurnCounter is the count at which
    /// the buff expires.
    /// </summary>
    private int turnCounter;
    private int endTurnCounter;

    public override IEnumerable<Routine> Execute(CardEventInstigatorType instigator, CardEventBehaviourType event_type, Card instigator_card)
    {
        // chech the event type to ensure this is jammer the player is waiting
        if ((event_type == CurrentData.UnapplyEvent))
        {
            // The && binds tighter than the ||, so a buff already marked destroyed always exits.
            // Turn-begin and turn-end events count only on the turn of the holder's owner.
            if ((CurrentData.UnapplyEvent == CardEventBehaviourType.EndPlayerTurn
                || CurrentData.UnapplyEvent == CardEventBehaviourType.BeginPlayerTurn)
        && BuffHolder.GetOwner() != BattleManager.TurnPlayerType
        || hasBeenDestroyed)
            {
                yield break;
            }

            // With TurnCount 2 and EndPlayerTurn, the first end of the owner's turn makes the
            // count 1. The second makes it 2, and the buff expires. A limit of 0 expires on the
            // first matching event.
            turnCounter++;

            if (turnCounter >= endTurnCounter)
            {
                // The flag is set before the yields below, so any event arriving while the
                // teardown runs exits at the check above.
                hasBeenDestroyed = true;
                BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.BuffLost);

                if (activeEffect != null)
                {
                    foreach (var routine in CardEffect.DestroyEffect(activeEffect))
                    {
                        yield return routine;
                    }

                    activeEffect = null;
                }

                Card card = BuffHolder as Card;
                BuffDataBoardCardAttribute buff_data = CurrentData as BuffDataBoardCardAttribute;
                BoardCard board_card = card as BoardCard;

                if (buff_data != null
                && board_card != null)
                {
                    // The health and attack visuals are started on CoroutineHelper and are not
                    // awaited. The deactivation effect below, which is awaited, can therefore run
                    // alongside them.
                    if (buff_data.Life.MaxHealth > 0)
                    {
                        CardEffect card_effect = board_card.Life.HealthBuffEffect;
                        if (card_effect != null)
                        {
                            card_effect.ParentCard = board_card;
                            CardEffect effect = CardEffect.InstantiateEffect
                                (
                                    card_effect, board_card, CardEffect.EffectDestructionOverride.UseDefault
                                );

                            effect.transform.localPosition = Vector3.zero;

                            CoroutineHelper.Get.BeginExecute(CardEffect.RunEffect(effect));
                        }
                    }

                    if (buff_data.Attack.AttackPoints > 0)
                    {
                        CardEffect card_effect = board_card.Attack.AttackBuffEffect;
                        if (card_effect != null)
                        {
                            card_effect.ParentCard = board_card;
                            CardEffect effect = CardEffect.InstantiateEffect
                                (
                                    card_effect, board_card, CardEffect.EffectDestructionOverride.UseDefault
                                );

                            effect.transform.localPosition = Vector3.zero;

                            CoroutineHelper.Get.BeginExecute(CardEffect.RunEffect(effect));
                        }
                    }
                }

                if (CurrentData.DeactivatedEffect != null
                && card != null)
                {
                    foreach( var routine in CardEffect.InstantiateAndRunEffect( CurrentData.DeactivatedEffect, card, CardEffect.EffectDestructionOverride.UseDefault ) )
                    {
                        yield return routine;   
                    }
                }

                // Termination comes after every effect, so the holder still has the buff's change
                // applied while those effects play.
                Terminate();
            }
        }
        else
        {
            yield break;
        }
    }

    protected Buff()
    {

    }

    /// <summary>
    /// Marks a buff that has begun expiring, so it never counts or tears down a second time.
    /// </summary>
    bool hasBeenDestroyed;
    private CardEffect activeEffect;
}

public abstract class BuffBoardCard<_DATA_TYPE_> : Buff<_DATA_TYPE_> where _DATA_TYPE_ : BuffDataBoardCard
{
    protected abstract string GetDescriptionInternal(CardDescriptionBuilder.Formatter formatter);

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        StringBuilder sb = new StringBuilder();

        // The description is the target type on one line and the subclass text on the next.
        sb.AppendLine("Target : " + CurrentData.SpecificTargetType.ToString());
        sb.AppendLine(GetDescriptionInternal(formatter));

        return sb.ToString();
    }

    public override bool CanBeClonedTo(GameObject target)
    {
        if (!base.CanBeClonedTo(target))
        {
            return false;
        }

        // Besides a buff holder, the target needs a CardMeshBoard on itself or on one of its
        // children.
        CardMeshBoard card_mesh = target.GetComponentInChildren<CardMeshBoard>();
        if (card_mesh == null)
        {
            return false;
        }

        return true;
    }

    protected BoardCard ParentBoardCard
    {
        get
        {
            // A slot holder resolves to the card attached to it. A holder that is neither a
            // BoardCard nor a BoardCardSlot throws a NullReferenceException.
            if ((BuffHolder as BoardCard) != null)
            {
                return BuffHolder as BoardCard;
            }

            return (BuffHolder as BoardCardSlot).AttachedCard;
        }
    }
}

public abstract class BuffSlot<_DATA_TYPE_> : Buff<_DATA_TYPE_> where _DATA_TYPE_ : BuffDataSlot
{
    public override bool CanBeClonedTo(GameObject target)
    {
        if (!base.CanBeClonedTo(target))
        {
            return false;
        }

        BoardCardSlot target_slot = target.GetComponentInParent<BoardCardSlot>();
        if (target_slot == null)
        {
            return false;
        }

        // A slot that already holds a card is rejected only when the data asks for free slots.
        if (!target_slot.IsFree && CurrentData.FreeSlotOnly)
        {
            return false;
        }

        return true;
    }

    public override Buff CloneTo(GameObject target)
    {
        System.Type buff_type = GetType();

        BoardCardSlot target_slot = target.GetComponentInParent<BoardCardSlot>();
        if (target_slot == null)
        {
            throw new InvalidOperationException("buff target is not a slot");
        }

        // The slot is found on the target or one of its parents, and the copy is added to the
        // slot's GameObject rather than to a card.
        Buff<_DATA_TYPE_> buff = target_slot.gameObject.AddComponent(buff_type) as Buff<_DATA_TYPE_>;

        buff.SetTurnCounter(0);

        buff.UnApplyEvent = UnApplyEvent;
        buff.CurrentData = CurrentData;

        target_slot.ReloadEventExecutors();
        return buff;
    }

    /// <summary>
    /// This is null when the holder is not a slot.
    /// </summary>
    protected BoardCardSlot Slot { get { return BuffHolder as BoardCardSlot; } }
}
