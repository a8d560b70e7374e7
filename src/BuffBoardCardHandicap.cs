/*
 * Puts one handicap on a board card while the buff lasts. Applying it replaces the card's
 * handicap, and termination sets the handicap back to null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffBoardCardHandicap : BuffBoardCard<BuffDataBoardCardHandicap>
{

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        hint_table.Add( CurrentData.Handicap.HintType );
    }

    protected override string GetDescriptionInternal(CardDescriptionBuilder.Formatter formatter)
    {
        if (CurrentData == null || CurrentData.Handicap == null)
        {
            return string.Empty;
        }

        return CurrentData.Handicap.HintType.ToString();
    }

    protected override void InitializeOnTargetInternal()
    {
        ParentBoardCard.Handicap = CurrentData.Handicap;
    }

    public void test()
    {
        // This runs the apply step directly, without InitializeOnTarget, so BuffHolder must
        // already be set or ParentBoardCard throws.
        this.InitializeOnTargetInternal();
    }

    protected override void TerminateInternal()
    {
        ParentBoardCard.Handicap = null;
    }

    public override EquipmentCardTarget GetTarget()
    {
        return EquipmentCardTarget.BoardCard;
    }
}
