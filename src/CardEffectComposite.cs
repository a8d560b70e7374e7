/*
 * Runs its direct child effects one after another, passing its own parent card and hero to each
 * before forwarding that child's routines.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class CardEffectComposite : CardEffect
{
  private List<CardEffect> childrenEffectTable = new List<CardEffect>();

  private void Awake()
  {
    // GetComponents includes this component, so a count other than one means another CardEffect
    // shares the object.
    if (this.GetComponents<CardEffect>().Length != 1)
      throw new global::System.InvalidOperationException("CardEffectComposite is meant to be used without any other CardEffect component on the same game object, but with attached CardEffect.");
        var childCount = transform.childCount;
        childrenEffectTable.Capacity = childCount;
        for (var i = 0; i < childCount; i++)
        {
            var child = transform.GetChild(i);
            // Only the first CardEffect on each direct child is collected; grandchildren are not
            // searched.
            var childCardEffect = child.GetComponent<CardEffect>();
            if (childCardEffect != null)
            {
                this.childrenEffectTable.Add(childCardEffect);
                // The composite is destroyed afterwards only if every child would be. Children
                // flagged true, false give false. Each child still destroys its own object
                // according to its own flag.
                this.DestroyGameObjectAfterRoutine &= childCardEffect.DestroyGameObjectAfterRoutine;
            }
        }
  }

  protected override IEnumerable<Routine> EffectRoutineInternal()
  {
      if (this.ParentCard == null && this.ParentHero == null)
          yield break;
      foreach (var effect in childrenEffectTable)
      {
          effect.ParentCard = this.ParentCard;
          effect.ParentHero = this.ParentHero;
          foreach (var routine in effect.EffectRoutine())
              yield return routine;
      }
  }
}
