/*
 * Spawns a copy of Template after a delay and parents it to a target taken from the card, the
 * effect itself, or a player board's text. It then applies offsets, calls InstanceCreated and
 * optionally waits EffectDuration. InstanceDestructionTime sets how long the copy lives: no
 * automatic destruction, a timer of EffectDuration, or the destruction of this effect through
 * OnDestroy.
 */
using SynoNix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardEffectInstantiate : CardEffect
{
    public GameObject Template;
    public CardEffectInstantiate.AttachmentInfos Attachment;
    public float DelayBeforeInstantiation;
    /// <summary>
    /// With the default, the copy lives exactly as long as this effect object, which the base class
    /// destroys when the routine ends if DestroyGameObjectAfterRoutine is set.
    /// </summary>
    public CardEffectInstantiate.DestructionTime InstanceDestructionTime = CardEffectInstantiate.DestructionTime.OnEffectDestroy;
    public float EffectDuration = 1f;
    public bool WaitForEffectDuration = true;
    protected GameObject instance;

    protected override IEnumerable<Routine> EffectRoutineInternal()
    {
        // Yields a WaitRoutine even when the delay is zero.
        yield return new WaitRoutine(this.DelayBeforeInstantiation);
        this.instance = UnityEngine.Object.Instantiate<GameObject>(this.Template);
        Transform parent = null;
        // Card, FuryText and the two Card*Text targets read ParentCard. The mana and life targets
        // read ParentHero. None leaves parent null.
        switch (this.Attachment.Target)
        {
            case CardEffectInstantiate.AttachmentTarget.Card:
                parent = this.ParentCard.ActiveCardMesh.transform;
                break;
            case CardEffectInstantiate.AttachmentTarget.Effect:
                parent = this.transform;
                break;
            case CardEffectInstantiate.AttachmentTarget.FuryText:
                parent = Board.Get.GetPlayerBoard(this.ParentCard.Owner).FuryText.transform;
                break;
            case CardEffectInstantiate.AttachmentTarget.PlayerManaPointsText:
                parent = Board.Get.GetPlayerBoard(this.ParentHero.PlayerType).ManaText.transform;
                break;
            case CardEffectInstantiate.AttachmentTarget.PlayerLifePointsText:
                parent = Board.Get.GetPlayerBoard(this.ParentHero.PlayerType).LifeText.transform;
                break;
            case CardEffectInstantiate.AttachmentTarget.CardLifePointsText:
                // Fixed child path under the card; Transform.Find returns null when it is absent.
                parent = this.ParentCard.transform.Find("CardMeshBoardFlat(Clone)/CardBase/HealBuffRoot");
                break;
            case CardEffectInstantiate.AttachmentTarget.CardAttackPointsText:
                parent = this.ParentCard.transform.Find("CardMeshBoardFlat(Clone)/CardBase/AttackBuffRoot");
                break;
        }
        // TransformName is looked up under the chosen parent with Transform.Find, so it may be a
        // slash-separated path.
        if (!string.IsNullOrEmpty(this.Attachment.TransformName))
            parent = parent.Find(this.Attachment.TransformName);
        this.instance.transform.SetParent(parent, this.Attachment.ResetLocalPosition, this.Attachment.ResetLocalRotation);
        // The position offset is added in world space. The rotation offset is in Euler degrees and
        // is post-multiplied, so (0,90,0) turns the copy 90 degrees about its own up axis.
        this.instance.transform.position += this.Attachment.PositionOffset;
        this.instance.transform.rotation *= Quaternion.Euler(this.Attachment.RotationOffset);
        // Runs after placement, so subclasses see the final transform.
        this.InstanceCreated();
        // A timed destroy that runs independently of WaitForEffectDuration; an EffectDuration of 1
        // removes the copy one second later.
        if (this.InstanceDestructionTime == CardEffectInstantiate.DestructionTime.AfterDuration)
            UnityEngine.Object.Destroy(instance, this.EffectDuration);
        // When false, the routine ends right after spawning. If this effect is then destroyed,
        // OnEffectDestroy removes the copy in the same frame.
        if (this.WaitForEffectDuration)
            yield return new WaitRoutine(this.EffectDuration);
    }

    public void OnDestroy()
    {
      // AfterDuration has already scheduled its own destroy, and NoDestruction leaves the copy
      // alone.
      if (this.InstanceDestructionTime != CardEffectInstantiate.DestructionTime.OnEffectDestroy)
        return;
      UnityEngine.Object.Destroy(this.instance);
    }

  protected virtual void InstanceCreated()
  {
  }

  /// <summary>
  /// Serializable so the fields can be edited as part of the component.
  /// </summary>
  [Serializable]
  public class AttachmentInfos
  {
    public bool ResetLocalPosition = true;
    public bool ResetLocalRotation = true;
    public CardEffectInstantiate.AttachmentTarget Target;
    public string TransformName;
    public Vector3 PositionOffset;
    public Vector3 RotationOffset;
  }

  public enum AttachmentTarget
  {
    Card,
    Effect,
    FuryText,
    PlayerManaPointsText,
    PlayerLifePointsText,
    CardLifePointsText,
    CardAttackPointsText,
    None,
  }

  public enum DestructionTime
  {
    NoDestruction,
    AfterDuration,
    OnEffectDestroy,
  }
}
