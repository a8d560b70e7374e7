/*
 * Base component for a scripted visual effect attached to a card or a hero. A template is cloned,
 * parented under its target, and then run as a lazy sequence of Routine values that the caller
 * steps through. EffectRoutine wraps the subclass's EffectRoutineInternal and then destroys the
 * effect's game object unless DestroyGameObjectAfterRoutine is false. The static helpers chain
 * cloning and running, and an override lets callers force or prevent that destruction.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class CardEffect : MonoBehaviour
{
  /// <summary>
  /// Defaults to true. A clone starts with its template's value, InstantiateEffect or
  /// InstantiateEffectHero may overwrite it, and CardEffectComposite narrows it with its children's
  /// values.
  /// </summary>
  public bool DestroyGameObjectAfterRoutine = true;

  public Card ParentCard { get; set; }

  public BoardHeroPickingInfos ParentHero { get; set; }

  /// <summary>
  /// Empty hook for setup data; the base class does nothing with it.
  /// </summary>
  public virtual void Initialize(object data)
  {
  }

  public IEnumerable<Routine> EffectRoutine()
  {
    // With neither parent set, the sequence is empty and the destruction step is skipped, so the
    // game object stays alive.
    if (this.ParentCard == null && this.ParentHero == null)
    {
      yield break;
    }
    IEnumerator<Routine> enumerator = this.EffectRoutineInternal().GetEnumerator();
    if (enumerator != null)
    {
      // Each routine is forwarded one at a time, so no effect code runs until the caller
      // enumerates this sequence.
      while (enumerator.MoveNext())
      {
        yield return enumerator.Current;
      }
      enumerator = null;
    }
    // Destruction comes only after the subclass routine is exhausted. DestroyEffect yields
    // nothing, so Object.Destroy is requested on the first MoveNext, and Unity completes it at the
    // end of the frame.
    if (this.DestroyGameObjectAfterRoutine)
    {
      IEnumerator<Routine> destroy_enumerator = CardEffect.DestroyEffect(this).GetEnumerator();
      if (destroy_enumerator != null)
      {
        while (destroy_enumerator.MoveNext())
        {
          yield return destroy_enumerator.Current;
        }
      }
    }
  }

  /// <summary>
  /// The default yields nothing, so a bare CardEffect only performs the destruction step.
  /// </summary>
  protected virtual IEnumerable<Routine> EffectRoutineInternal()
  {
    yield break;
  }

  public static IEnumerable<Routine> InstantiateAndRunEffect(
    CardEffect effect_template,
    Card parent_card,
    CardEffect.EffectDestructionOverride destruction_override = CardEffect.EffectDestructionOverride.UseDefault)
  {
    // If the NoEffect cheat is on, or the template or card is null, nothing is cloned and the
    // sequence is empty.
    if (!(Singleton<CheatManager>.Instance.NoEffect || effect_template == null || parent_card == null))
    {
      CardEffect effect = CardEffect.InstantiateEffect(effect_template, parent_card, destruction_override);
      IEnumerator<Routine> enumerator = CardEffect.RunEffect(effect).GetEnumerator();
      if (enumerator != null)
      {
        while (enumerator.MoveNext())
        {
          yield return enumerator.Current;
        }
      }
    }
  }

  public static CardEffect InstantiateEffect(
    CardEffect effect_template,
    Card parent_card,
    CardEffect.EffectDestructionOverride destruction_override = CardEffect.EffectDestructionOverride.UseDefault)
  {
    // The clone is parented first and then zeroed locally, so it sits at the card's origin
    // whatever the template's position was.
    CardEffect instance = Object.Instantiate<CardEffect>(effect_template);
    instance.transform.SetParent(parent_card.transform);
    instance.transform.localPosition = Vector3.zero;
    instance.ParentCard = parent_card;
    // UseDefault matches neither case and keeps the flag value copied from the template.
    switch (destruction_override)
    {
      case CardEffect.EffectDestructionOverride.ForceDestroy:
        instance.DestroyGameObjectAfterRoutine = true;
        break;
      case CardEffect.EffectDestructionOverride.ForceKeep:
        instance.DestroyGameObjectAfterRoutine = false;
        break;
    }
    return instance;
  }

  public static IEnumerable<Routine> InstantiateAndRunEffectOnHero(
    CardEffect effect_template,
    BoardHeroPickingInfos parent_hero,
    CardEffect.EffectDestructionOverride destruction_override = CardEffect.EffectDestructionOverride.UseDefault)
  {
      if (!(Singleton<CheatManager>.Instance.NoEffect || effect_template == null || parent_hero == null))
      {
          // Always passes false for is_played_on_mana, so the effect stays under the hero.
          var instance = CardEffect.InstantiateEffectHero(effect_template, parent_hero, false, destruction_override);
          var enumerator = CardEffect.RunEffect(instance).GetEnumerator();
          if (enumerator != null)
          {
              while (enumerator.MoveNext())
              {
                  yield return enumerator.Current;
              }
          }
      }
  }

  public static CardEffect InstantiateEffectHero(
    CardEffect effect_template,
    BoardHeroPickingInfos parent_hero,
    bool is_played_on_mana,
    CardEffect.EffectDestructionOverride destruction_override = CardEffect.EffectDestructionOverride.UseDefault)
  {
    // The clone is created under the hero and then reparented: under the owner's board ManaText
    // when played on mana, otherwise under the hero again. Either way it ends at zero local
    // position.
    CardEffect cardEffect = Object.Instantiate<CardEffect>(effect_template, parent_hero.transform);
    if (is_played_on_mana)
    {
      cardEffect.transform.SetParent(Board.Get.GetPlayerBoard(parent_hero.PlayerType).ManaText.transform);
    }
    else
    {
      cardEffect.transform.SetParent(parent_hero.transform);
    }
    cardEffect.transform.localPosition = Vector3.zero;
    cardEffect.ParentHero = parent_hero;
    switch (destruction_override)
    {
      case CardEffect.EffectDestructionOverride.ForceDestroy:
        cardEffect.DestroyGameObjectAfterRoutine = true;
        break;
      case CardEffect.EffectDestructionOverride.ForceKeep:
        cardEffect.DestroyGameObjectAfterRoutine = false;
        break;
    }
    return cardEffect;
  }

  /// <summary>
  /// Runs lazily. The effect is dereferenced on the first MoveNext, so it must not be null by then.
  /// </summary>
  public static IEnumerable<Routine> RunEffect(CardEffect effect)
  {
    IEnumerator<Routine> enumerator = effect.EffectRoutine().GetEnumerator();
    if (enumerator != null)
    {
      while (enumerator.MoveNext())
      {
        yield return enumerator.Current;
      }
    }
  }

  /// <summary>
  /// The checks and the destroy request run only when the returned sequence is first enumerated,
  /// not when this method is called.
  /// </summary>
  public static IEnumerable<Routine> DestroyEffect(CardEffect effect)
  {
    if (effect != null && effect.gameObject != null)
      Object.Destroy(effect.gameObject);
    yield break;
  }

  /// <summary>
  /// Never returns false and Always returns true. The other two compare ParentCard.Owner, so
  /// ParentCard must be set for them: ParentCardOwnerIsPlayer with an owner of User gives true, and
  /// ParentCardOwnerIsOpponent expects AI.
  /// </summary>
  protected bool CardOwnerMatchesCondition(CardEffect.ParentCardOwnerCondition condition)
  {
    switch (condition)
    {
      case CardEffect.ParentCardOwnerCondition.Never:
        return false;
      case CardEffect.ParentCardOwnerCondition.Always:
        return true;
      default:
        return this.ParentCard.Owner == (condition == CardEffect.ParentCardOwnerCondition.ParentCardOwnerIsOpponent ? PLAYER_TYPE.AI : PLAYER_TYPE.User);
    }
  }

  public enum ParentCardOwnerCondition
  {
    Never,
    Always,
    ParentCardOwnerIsPlayer,
    ParentCardOwnerIsOpponent,
  }

  public enum EffectDestructionOverride
  {
    UseDefault,
    ForceDestroy,
    ForceKeep,
  }
}
