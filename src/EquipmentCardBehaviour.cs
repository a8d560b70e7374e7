/*
 * Base for equipment card behaviours. Initialize stores the owning EquipmentCard. Execute checks
 * the target with the subclass's CanBeExecutedOn before running its ExecuteInternal routines.
 * ExecuteInEditMode makes Awake run in the editor as well.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public abstract class EquipmentCardBehaviour : MonoBehaviour, ICardDescriptor
{
    public virtual void Awake()
    {
    }

    public IEnumerable<Routine> Execute(GameObject target)
    {
        // The card mesh is hidden before the target check, so an invalid target still leaves it
        // hidden; Initialize must have run first.
        if (HideOnExecute)
        {
            ParentEquipmentCard.ActiveCardMesh.Hide();
        }

        if (CanBeExecutedOn(target) == false)
        {
            Debug.LogWarning("EquipmentCardBehaviour.Execute called with invalid target : " + target.name);
            yield break;
        }
        foreach (Routine routine in ExecuteInternal(target))
        {
            yield return routine;
        }
    }

    public abstract bool CanBeExecutedOn(GameObject target);

    public virtual void Initialize(EquipmentCard parent_equipment_card)
    {
        ParentEquipmentCard = parent_equipment_card;
    }

    public abstract string GetDescription(CardDescriptionBuilder.Formatter formatter);

    public abstract void FillDescriptionHintTable(List<HintType> hint_table);

    public abstract EquipmentCardTarget GetTarget();

    protected virtual bool HideOnExecute
    {
        get { return true; }
    }

    protected virtual bool DestroyAfterExecute
    {
        get { return true; }
    }

    protected EquipmentCard ParentEquipmentCard { get; private set; }

    protected virtual IEnumerable<Routine> ExecuteInternal(GameObject target)
    {
        yield break;
    }
}
