/*
 * Snaps a float property of the parent card's base mesh material to StartValue, then tweens it
 * with DOTween to TargetValue over TweenDuration.
 */
using DG.Tweening;
using UnityEngine;

public class CardEffectTweenCardMeshMaterialFloat : CardEffectTween
{
  public string MaterialKeyName;
  public float StartValue;
  public float TargetValue;

  protected override void StartTween()
  {
    Material material = this.ParentCard.ActiveCardMesh.BaseCardMesh.material;
    material.SetFloat(this.MaterialKeyName, this.StartValue);
    material.DOFloat(this.TargetValue, this.MaterialKeyName, this.TweenDuration);
  }
}
