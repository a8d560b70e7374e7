using SynoNix;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equipment that clones a non-instant event behaviour onto a board card.
/// </summary>
public class EquipmentCardAddBehaviourToBoardCard : EquipmentCardBehaviour
{
    private ICardEventBehaviour eventBehaviour = null;

    public override void Awake()
    {
        base.Awake();

        eventBehaviour = GetComponent<ICardEventBehaviour>();

        // Checks are skipped in the editor out of play mode, so that prefabs being edited do not
        // throw.
        if (Application.isEditor && !Application.isPlaying)
            return;

        if (eventBehaviour == null)
            throw new InvalidOperationException("EquipmentCardAddBehaviour requires a ICardEventBehaviour component.");

        if (eventBehaviour.GetEvent() == CardEventBehaviourType.Instant)
            throw new InvalidOperationException("EquipmentCardAddBehaviour requires ICardEventBehaviour component to be configured WITHOUT CardEventBehaviourType.Instant");
    }

    public override bool CanBeExecutedOn(GameObject target)
    {
        // Throws if eventBehaviour is missing; the Awake check that would catch this is skipped
        // outside play mode.
        return eventBehaviour.CanBeClonedTo(target);
    }

    public override EquipmentCardTarget GetTarget()
    {
        return EquipmentCardTarget.BoardCard;
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        string desc = "Adds to target : [ ";

        if (eventBehaviour != null)
        {
            desc += eventBehaviour.GetDescription(formatter);
        }

        desc += " ]";

        return desc;
    }

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        eventBehaviour.FillDescriptionHintTable(hint_table);
    }

    protected override IEnumerable<Routine> ExecuteInternal(GameObject target)
    {
        eventBehaviour.CloneTo(target);
        yield break;
    }
}
