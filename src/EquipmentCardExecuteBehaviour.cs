/*
 * Runs an instant card event through an equipment card. Awake takes the last ICardEventBehaviour
 * on the object and, in play mode, requires that one exists and is set to Instant. ExecuteInternal
 * then points it at the target and executes it.
 */
using SynoNix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentCardExecuteBehaviour : EquipmentCardBehaviour
{
    private ICardEventBehaviour eventBehaviour = null;

    public override void Awake()
    {
        base.Awake();

        ICardEventBehaviour[] event_behaviours = GetComponents<ICardEventBehaviour>();

        // The last ICardEventBehaviour on the object is used; with none it stays null.
        eventBehaviour = event_behaviours.Length > 0 ? event_behaviours[event_behaviours.Length - 1] : null;

        if (Application.isEditor && !Application.isPlaying)
            return;

        if (eventBehaviour == null)
            throw new InvalidOperationException("EquipmentCardExecuteBehaviour requires a ICardEventBehaviour component.");

        if (eventBehaviour.GetEvent() != CardEventBehaviourType.Instant)
            throw new InvalidOperationException("EquipmentCardExecuteBehaviour requires ICardEventBehaviour component to be configured with CardEventBehaviourType.Instant");
    }

    public override bool CanBeExecutedOn(GameObject target)
    {
        if (target == null)
            return false;

        if (eventBehaviour.CanBeExecutedOn(target))
            return true;

        // A target that the event rejects is still accepted when it is the object named
        // BoardCollider.
        return target.name == "BoardCollider";
    }

    public override EquipmentCardTarget GetTarget()
    {
        if (eventBehaviour == null)
            return EquipmentCardTarget.None;

        // Events that need a board card report BoardCard, other events report Spell, and having no
        // event reports None.
        if (eventBehaviour.NeedsBoardCardTarget)
            return EquipmentCardTarget.BoardCard;

        return EquipmentCardTarget.Spell;
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        if (eventBehaviour == null)
            return string.Empty;

        return eventBehaviour.GetDescription(formatter);
    }

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        eventBehaviour.FillDescriptionHintTable(hint_table);
    }

    protected override IEnumerable<Routine> ExecuteInternal(GameObject target)
    {
        if (eventBehaviour.NeedsBoardCardTarget)
        {
            CardMeshBoard card = target.GetComponentInChildren<CardMeshBoard>();
            // A target without a card or a slot passes null for it. A target without hero picking
            // info defaults to PLAYER_TYPE.User.
            eventBehaviour.Initialize(card != null ? card.ParentCard : null, target.GetComponentInChildren<BoardCardSlot>());
            BoardHeroPickingInfos picking_info = target.GetComponentInChildren<BoardHeroPickingInfos>();
            eventBehaviour.SetupHeroPlayerType(picking_info != null ? picking_info.PlayerType : PLAYER_TYPE.User);
        }

        // Whichever branch ran above, the event is executed as Instant from the owning card, with
        // null as the third argument.
        return eventBehaviour.Execute(CardEventInstigatorType.OwningCard, CardEventBehaviourType.Instant, null);
    }
}
