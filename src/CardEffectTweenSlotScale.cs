/*
 * Scales the card indicator of the BoardCardSlot above the parent card between StartScale and
 * EndScale over TweenDuration.
 */
using DG.Tweening;
using UnityEngine;

public class CardEffectTweenSlotScale : CardEffectTween
{
    public Vector3 StartScale;
    public Vector3 EndScale;
    public bool InvertTweenOrder;

    protected override void StartTween()
    {
        Transform indicator_transform = this.ParentCard.GetComponentInParent<BoardCardSlot>().AttachedCardIndicator.transform;
        // Inverting swaps the ends. With StartScale (1,1,1) and EndScale (0,0,0), the indicator
        // grows from zero to full size instead of shrinking.
        if (this.InvertTweenOrder)
        {
            indicator_transform.localScale = this.EndScale;
            indicator_transform.DOScale(this.StartScale, this.TweenDuration);
        }
        else
        {
            indicator_transform.localScale = this.StartScale;
            indicator_transform.DOScale(this.EndScale, this.TweenDuration);
        }
    }
}
