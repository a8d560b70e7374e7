/*
 * Card type for equipment, whose behaviours come from the equipment card data in Initialize and
 * supply its description, hints and targeting. CanBeInvoked decides whether the card can be
 * played. It checks mana first and accepts location cards outright. Otherwise it asks each
 * behaviour whether any target exists on either board side. OnUse spends the mana cost and
 * destroys the card's game object.
 */
using System;
using System.Collections.Generic;
using SynoNix;
using UnityEngine;
using System.Linq;

public class EquipmentCard : Card
{
	public List<EquipmentCardBehaviour> BehaviourTable { get; private set; }

    public EquipmentCard()
    {
    }

	public override void Awake()
	{
		base.Awake();
    }

    public override void Initialize(CardData card_data)
	{
		base.Initialize(card_data);

		EquipmentCardData equipment_data = card_data as EquipmentCardData;

        // Outside play mode a null behaviour table is tolerated; in play mode it throws.
        BehaviourTable = equipment_data.AddBehaviour(this);
        if (Application.isPlaying && BehaviourTable == null)
        {
            throw new System.InvalidOperationException(string.Format("EquipmentCard '{0}' has no behaviour", equipment_data.name));
        }
    }

	/// <summary>
	/// Only a hero picker or a minion slot on the object itself is accepted, not on its children;
	/// the object's components alone decide.
	/// </summary>
	public bool CanBeExecutedOn( GameObject target )
	{
        // Target can be an heroPicker or a Minion's slot
        if (target.GetComponent<BoardHeroPickingInfos>() != null ||
            target.GetComponent<BoardCardSlot>() != null)
		{
			return true;
		}

		return false;
	}

    public void OnUse()
	{
		OnInvocationInternal();
	}

	public override CardMeshVisibleFlags CardMeshVisibleFlag { get { return CardMeshVisibleFlags.Equipment; } }
	public override CARD_TYPE Type { get { return CARD_TYPE.Equipment; } }

    public override void FillDescriptionBuilder(CardDescriptionBuilder builder)
    {
        // Reads BehaviourTable directly, so Initialize must have run first.
        for (int length = BehaviourTable.Count, i = 0; i < length; ++i)
        {
            builder.AppendBehaviour(BehaviourTable[i]);
        }
    }

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        foreach (EquipmentCardBehaviour behaviour in BehaviourTable)
        {
            behaviour.FillDescriptionHintTable(hint_table);
        }
    }

    public override void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
	{
        base.InitializeGeneratorCardMesh(card_mesh);
        Mana.InitializeGeneratorCardMesh(card_mesh);
    }

	/// <summary>
	/// Spends the card's current mana cost from the owner's pool, then destroys this card's game
	/// object.
	/// </summary>
	protected override void OnInvocationInternal()
	{
		BattleManager.Get.GetPlayerInfos(Owner).UseMana(Mana.CurrentMana);
		GameObject.Destroy( this.gameObject );
	}

    public override bool CanBeInvoked(ref string error_message)
    {
        // The mana check comes first, so the mana error key is returned even when no target exists
        // either.
        if (BattleManager.Get.GetPlayerInfos(this.Owner).CurrentMana < this.Mana.CurrentMana)
        {
            error_message = "UCG.Error_Invocation_NotEnoughManaPoints";
            return false;
        }
        else
        {
            var equipment_card_data = this.CardData as EquipmentCardData;
            CARD_TARGET_KIND target_kind = equipment_card_data.TargetKind;
            // A location card goes to the board's location slot and needs no target.
            if (equipment_card_data.IsLocation)
            {
                return true;
            }
            bool card_has_target = false;

            // iterate on behaviours
            foreach ( var behaviour in this.BehaviourTable )
            {
                EquipmentCardTarget target = behaviour.GetTarget();
                switch( target )
                {
                    case EquipmentCardTarget.Slot:
                    // Slot and Spell behaviours count as having a target without checking the
                    // board.
                    case EquipmentCardTarget.Spell:
                        {
                            card_has_target = true;
                            break;
                        }
                    // Checks the owner hero, the owner minions, the opposing hero and then the
                    // opposing minions. A hit on the owner hero leaves the switch. A hit inside a
                    // minion loop only leaves that loop, so later checks still run but the flag
                    // stays true.
                    case EquipmentCardTarget.BoardCard:
                        {

                            // Check heroes
                            if (behaviour.CanBeExecutedOn(Board.Get.GetBoardCards(Owner).HeroPickingComponentLink.gameObject) == true)
                            {
                                card_has_target = true;
                                break;
                            }

                            // Check owner minions
                            foreach (var card in Board.Get.GetBoardCards(Owner).Cards)
                            {
                                if (behaviour.CanBeExecutedOn(card.ActiveCardMesh.gameObject) == true)
                                {
                                    card_has_target = true;
                                    break;
                                }
                            }

                            if (behaviour.CanBeExecutedOn(Board.Get.GetOtherBoardCards(Owner).HeroPickingComponentLink.gameObject))
                            {
                                card_has_target = true;
                                break;
                            }

                            // Check opposite minions
                            foreach (var card in Board.Get.GetOtherBoardCards(Owner).Cards)
                            {
                                if (behaviour.CanBeExecutedOn(card.ActiveCardMesh.gameObject) == true)
                                {
                                    card_has_target = true;
                                    break;
                                }
                            }     
                        }
                        break;
                }

                // Eventual target slots !
                switch (target_kind)
                {
                    case CARD_TARGET_KIND.MinionAndSlot:
                        {
                            card_has_target = false;
                            foreach (var slot in Board.Get.GetOtherBoardCards(this.Owner).Slots)
                            {
                                if (!slot.IsLocked &&
                                    ((slot.AttachedCard == null) ||
                                    (slot.AttachedCard.Handicap == null) ||
                                    (slot.AttachedCard.Handicap.HintType != HintType.Parallized)))
                                {
                                    return true;
                                }
                            }
                        }
                        break;
                }

                // The first behaviour with a target ends the search; if none has one, the
                // no-target error key is set and false returned.
                if (card_has_target) {
                    return true;
                }
            }

            error_message = "UCG.Error_Invocation_NoValidTargetFound";
            return false;
        }
    }
}
