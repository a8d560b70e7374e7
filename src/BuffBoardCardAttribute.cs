/*
 * Applies and removes a bundle of attack, defense, life and mana changes on a board card. The same
 * data object is added to the card on apply and removed on termination, and the same four parts
 * build the description and the hint list.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class BuffBoardCardAttribute : BuffBoardCard<BuffDataBoardCardAttribute>
{
    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        // Hints are collected in the order attack, defense, life, mana. Hints present in more than
        // one part are added once per part.
        CurrentData.Attack.FillDescriptionHintTable( hint_table );
        CurrentData.Defense.FillDescriptionHintTable( hint_table );
        CurrentData.Life.FillDescriptionHintTable( hint_table );
        CurrentData.Mana.FillDescriptionHintTable( hint_table );
    }

    public override EquipmentCardTarget GetTarget()
    {
        return EquipmentCardTarget.BoardCard;
    }

    protected override string GetDescriptionInternal(CardDescriptionBuilder.Formatter formatter)
    {
        if (CurrentData.Attack == null)
        {
            return string.Empty;
        }

        // The parts are joined by the delimiter, which the numeric parts already end with.
        string description = string.Empty;
        // With the delimiter ", ", the parts "A", "", "B" and "" give "A, B". Empty parts add
        // nothing, and a part that already ends with the delimiter gets no second one.
        foreach (CardBehaviourDataType data in new CardBehaviourDataType[] { CurrentData.Attack, CurrentData.Defense, CurrentData.Life, CurrentData.Mana })
        {
            string part = data.GetDescription(formatter, true);
            if (part.Length > 0 && description.Length > 0 && !description.EndsWith(formatter.Delimiter))
            {
                description += formatter.Delimiter;
            }
            description += part;
        }
        return description;
    }

    protected override void InitializeOnTargetInternal()
    {
        ParentBoardCard.AddBuff( CurrentData );
    }

    protected override void TerminateInternal()
    {
        // The removal passes the same data reference that InitializeOnTargetInternal added.
        ParentBoardCard.RemoveBuff( CurrentData );
    }
}
