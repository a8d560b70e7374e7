/*
 * Hides the parent card's active mesh at once and yields no wait.
 */
using SynoNix;
using System.Collections.Generic;

public class CardEffectHideCardMesh : CardEffect
{
    protected override IEnumerable<Routine> EffectRoutineInternal()
    {
        this.ParentCard.ActiveCardMesh.Hide();
        yield break;
    }
}
