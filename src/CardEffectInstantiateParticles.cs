/*
 * After spawning, sets the particle system's start rotation from ParticlesRotation converted from
 * degrees to radians. This happens only when the parent card's owner matches RotationCondition.
 */
using UnityEngine;

public class CardEffectInstantiateParticles : CardEffectInstantiate
{
  [Header("Particles specific")]
  public float ParticlesRotation;
  public CardEffect.ParentCardOwnerCondition RotationCondition;

  protected override void InstanceCreated()
  {
    if (!this.CardOwnerMatchesCondition(this.RotationCondition))
      return;
    this.instance.GetComponent<ParticleSystem>().startRotation = this.ParticlesRotation * Mathf.Deg2Rad;
  }
}
