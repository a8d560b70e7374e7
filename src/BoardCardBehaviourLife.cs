/*
 * Keeps a board card's health and shield and runs the routines that change them. Buffed LifeData
 * in CurrentBehaviorData sets the maximums: InitializeInternal fills both values to those
 * maximums, and PostRefreshBuffedData pulls them down when buffs lower them. TakeDamage applies
 * the reduction table, shows a damage effect, takes shield before health and, at zero, runs the
 * same death sequence as Destroy. Writes through the CurrentHealth and CurrentShield setters
 * notify the matching callback and, in play mode when the value changed, schedule a texture
 * refresh for the parent board card.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class BoardCardBehaviourLife : CardBehaviour<CardBehaviourLifeData, LifeData>
{
    public delegate void OnDeadDelegate(BoardCard card);

    /// <summary>
    /// Invoked by both TakeDamage's death branch and Destroy, before any death effect or death
    /// rattle runs; null means no listener.
    /// </summary>
    public OnDeadDelegate OnDead = null;

    public OnValueChanged OnShieldValueChanged = null;
    public OnValueChanged OnHealthValueChanged = null;

    public CardEffect DamageTakenEffect = null;
    public CardEffect PreDeathRattleEffect = null;
    public CardEffect PostDeathRattleEffect = null;
    public CardEffect HealEffect = null;
    public CardEffect HealthBuffEffect = null;
    public CardEffect RefillShieldEffect = null;

    /// <summary>
    /// Board minion count stored by SetupOnFirstInvocation and passed into each LifeData that
    /// GetBuffedData builds; it stays 0 until that call.
    /// </summary>
    public int MinionPlayedCount = 0;

    private int currentHealth;
    private int currentShield;

    public int CurrentHealth
    {
        get { return currentHealth; }
        private set
        {
            // The change test uses the value before the write. OnHealthValueChanged fires on every
            // assignment, even an equal one, but the texture refresh needs a real change and play
            // mode.
            bool value_has_changed = value != currentHealth;
            if (currentHealth > CurrentBehaviorData.MaxHealth)
            {
                currentHealth = CurrentBehaviorData.MaxHealth;
            }

            currentHealth = value;

            if (OnHealthValueChanged != null)
                OnHealthValueChanged(currentHealth);

            if (value_has_changed && Application.isPlaying)
            {
                TextureGenerator.Get.GenerateCardTexturesDeferred(ParentBoardCard);
            }
        }
    }

    public int CurrentShield
    {
        get { return currentShield; }
        private set
        {
            bool value_has_changed = value != currentShield;
            currentShield = value;

            if (OnShieldValueChanged != null)
                OnShieldValueChanged(currentShield);

            if (value_has_changed && Application.isPlaying)
            {
                TextureGenerator.Get.GenerateCardTexturesDeferred(ParentBoardCard);
            }
        }
    }

    public bool IsDead
    {
        get { return CurrentHealth <= 0; }
    }

    public bool IsDamaged
    {
        // Compares with the buffed maximum, so health above MaxHealth after an unclamped Heal
        // reads as not damaged.
        get { return currentHealth < CurrentBehaviorData.MaxHealth; }
    }

    public override void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
    {
        TMPro.TextMeshPro health_text = GetTextMesh(card_mesh, "HealthText");
        health_text.text = CurrentHealth.ToString();
        // Green marks full health above the base value, red any loss, and white otherwise. With
        // base 3 and max 5, health 5 is green and 4 is red; with base and max both 5, health 5 is
        // white.
        if (CurrentHealth == CurrentBehaviorData.MaxHealth && CurrentBehaviorData.MaxHealth > CurrentBehaviorData.BaseHealth)
        {
            health_text.color = Color.green;
        }
        else
        {
            health_text.color = (CurrentHealth < CurrentBehaviorData.MaxHealth ? Color.red : Color.white);
        }
    }

    public IEnumerable<Routine> TakeDamage(int attack_points, DamageType damage_type)
    {
        // A card already at zero or below takes no further damage and does not rerun its death
        // sequence.
        if (CurrentHealth <= 0)
            yield break;

        // Shake strength comes from the raw attack, before any reduction: 8 and up is strongest, 5
        // to 7 is medium, and below 5 is light.
        if (attack_points >= 8)
            CameraShake.Get.Shake(0.5F, 0.15F);
        else if (attack_points >= 5)
            CameraShake.Get.Shake(0.2F, 0.1F);
        else
            CameraShake.Get.Shake(0.15F, 0.05F);

        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.TakeDamage);

        // Matching entries apply in table order: a capped entry limits the hit to ReductionAmount,
        // and any other entry subtracts it. Attack 6 through a cap of 4 and then a subtraction of
        // 1 gives 3; the same two entries in reverse order give 4.
        if (CurrentBehaviorData.DamageReductionTable != null)
        {
            foreach (LifeData.DamageReduction damage_reduction in CurrentBehaviorData.DamageReductionTable)
            {
                // A damage type with a parent is matched by that parent, so an entry listed for
                // the parent also applies to its subtypes.
                DamageType parent_type = damage_type.ParentDamageType ?? damage_type;

                if (damage_reduction.DamageType != parent_type)
                    continue;

                if (damage_reduction.UseCap)
                {
                    attack_points = Mathf.Min(attack_points, damage_reduction.ReductionAmount);
                }
                else
                {
                    attack_points -= damage_reduction.ReductionAmount;
                }
            }
        }        

        // Damage that is fully reduced ends the routine here, with no effect, no shield loss, no
        // Damaged event and no death check.
        if (attack_points <= 0)
            yield break;

        if (DamageTakenEffect != null)
        {
            // If a damage-taken effect is already on the card, this hit is merged into its text
            // through Board.AddToString and the routine does not wait on it. No second effect is
            // spawned.
            Transform damage_effect_transform = ParentBoardCard.transform.Find("CardDamageTakenEffect(Clone)");
            if (damage_effect_transform != null)
            {
                TMPro.TextMeshPro text = damage_effect_transform.transform.Find("Dmg_FX_Text").GetComponent<TMPro.TextMeshPro>();
                string number_to_display = text.text;
                number_to_display = Board.Get.AddToString(number_to_display, attack_points, false);
                text.text = number_to_display;
            }
            else
            {
                // A new effect shows the amount in the damage type's colour. It runs and is
                // destroyed before shield and health change, so the values update after the
                // animation.
                CardEffect effect = CardEffect.InstantiateEffect(DamageTakenEffect, ParentBoardCard);
                TMPro.TextMeshPro text = effect.GetComponentInChildren<TMPro.TextMeshPro>();
                text.text = "-" + attack_points.ToString();
                text.color =  damage_type.EffectTextColor;
    
                foreach (Routine routine in CardEffect.RunEffect(effect))
                {
                    yield return routine;
                }

                foreach (Routine routine in CardEffect.DestroyEffect(effect))
                {
                    yield return routine;
                }
            }
        }

        // Shield absorbs first. For example, shield 2 and attack 5 leaves shield 0 and takes 3
        // from health; a shield that covers the whole hit leaves health as it is.
        int absorbed_points = Mathf.Min(CurrentShield, attack_points);
        CurrentShield -= absorbed_points;
        attack_points -= absorbed_points;
        // Damaged is raised only when health itself drops; a hit absorbed wholly by the shield
        // raises no event.
        if (attack_points > 0)
        {
            CurrentHealth -= attack_points;
            foreach (Routine routine in Board.Get.PropagateEvent(CardEventBehaviourType.Damaged, ParentBoardCard, true))
            {
                yield return routine;
            }
        }

        // Death runs in this order: sound, OnDead, the pre effect, the card's death rattle, the
        // post effect, object destruction, then CardDie. The CheatManager NoEffect flag skips only
        // the two effects, not the death rattle.
        if (CurrentHealth <= 0)
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.MinionDeath);

            if (OnDead != null)
            {
                OnDead(ParentBoardCard);
            }

            if (PreDeathRattleEffect != null && !Singleton<CheatManager>.Instance.NoEffect)
            {
                foreach (Routine routine in CardEffect.InstantiateAndRunEffect(PreDeathRattleEffect, ParentCard))
                {
                    yield return routine;
                }
            }

            foreach (Routine routine in ParentBoardCard.DeathRattleRoutine())
            {
                yield return routine;
            }

            if (PostDeathRattleEffect != null && !Singleton<CheatManager>.Instance.NoEffect)
            {
                foreach (Routine routine in CardEffect.InstantiateAndRunEffect(PostDeathRattleEffect, ParentCard))
                {
                    yield return routine;
                }
            }

            // Unity's equality reports a destroyed object as null, so Destroy is skipped when the
            // object is already gone.
            if (gameObject != null)
            {
                Destroy(gameObject);
            }

            foreach (Routine routine in Board.Get.PropagateEvent(CardEventBehaviourType.CardDie, ParentBoardCard, false))
            {
                yield return routine;
            }

            yield return new WaitRoutine(0.1F);
        }

        yield break;
    }

    public IEnumerable<Routine> Destroy()
    {
        if (OnDead != null)
        {
            OnDead(ParentBoardCard);
        }

        // Destroy repeats the death sequence without the death sound or a Damaged event. Health is
        // written to the field, not the property, so no OnHealthValueChanged call or texture
        // refresh follows, but IsDead is true at once.
        currentHealth = 0;

        if (PreDeathRattleEffect != null && !Singleton<CheatManager>.Instance.NoEffect)
        {
            foreach (Routine routine in CardEffect.InstantiateAndRunEffect(PreDeathRattleEffect, ParentCard))
            {
                yield return routine;
            }
        }

        foreach (Routine routine in ParentBoardCard.DeathRattleRoutine())
        {
            yield return routine;
        }

        if (PostDeathRattleEffect != null && !Singleton<CheatManager>.Instance.NoEffect)
        {
            foreach (Routine routine in CardEffect.InstantiateAndRunEffect(PostDeathRattleEffect, ParentCard))
            {
                yield return routine;
            }
        }

        if (gameObject != null)
        {
            Destroy(gameObject);
        }

        foreach (Routine routine in Board.Get.PropagateEvent(CardEventBehaviourType.CardDie, ParentBoardCard, false))
        {
            yield return routine;
        }

        yield return new WaitRoutine(0.1F);
    }

    public IEnumerable<Routine> Heal(int health, bool clamp_to_start_health, bool is_animated)
    {
        // A non-positive amount, or health already at or above the buffed maximum, ends the
        // routine with no effect and no event.
        if (health <= 0 || CurrentHealth >= CurrentBehaviorData.MaxHealth)
            yield break;

        CardEffect heal_effect = CurrentBehaviorData.HealEffectOverride ?? HealEffect;
        if (heal_effect != null)
        {
            if (is_animated)
            {
                BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.IsHealed);
           
                CardEffect effect = CardEffect.InstantiateEffect(heal_effect, ParentBoardCard);
                TMPro.TextMeshPro text = effect.GetComponentInChildren<TMPro.TextMeshPro>();
                text.text = "+" + health.ToString();

                foreach (Routine routine in CardEffect.RunEffect(effect))
                {
                    yield return routine;
                }
                foreach (Routine routine in CardEffect.DestroyEffect(effect))
                {
                    yield return routine;
                }
            }
        }

        if (CurrentHealth < CurrentBehaviorData.MaxHealth)
        {
            // IsHealed is propagated before health rises, so listeners see the pre-heal value.
            foreach (Routine routine in Board.Get.PropagateEvent(CardEventBehaviourType.IsHealed, ParentBoardCard, true))
            {
                yield return routine;
            }
        }

        // Without clamping, health can pass MaxHealth: 3 of 5 healed by 4 becomes 7. With clamping
        // it is then set to 5, which runs the setter a second time and fires OnHealthValueChanged
        // twice.
        CurrentHealth += health;
        if (clamp_to_start_health)
        {
            CurrentHealth = Mathf.Min(CurrentHealth, CurrentBehaviorData.MaxHealth);
        }
        yield break;
    }

    public IEnumerable<Routine> RefillShield(int shield, bool clamp_to_start_shield)
    {
        if (shield <= 0)
            yield break;

        // Shield rises before the effect runs and is clamped only afterwards. Shield 1 of max 2
        // refilled by 3 shows 4 during the effect, then drops to 2.
        CurrentShield += shield;

        CardEffect refill_shield_effect = CurrentBehaviorData.RefillShieldEffectOverride ?? RefillShieldEffect;
        if (refill_shield_effect != null)
        {
            foreach (Routine routine in CardEffect.InstantiateAndRunEffect(refill_shield_effect, ParentCard))
            {
                yield return routine;
            }
        }


        if (clamp_to_start_shield)
        {
            CurrentShield = Mathf.Min(CurrentShield, CurrentBehaviorData.MaxShield);
        }
        yield break;
    }

    public void SetupOnFirstInvocation()
    {
        // The count reaches CurrentBehaviorData only when RefreshCurrentBuffedData next builds the
        // LifeData.
        MinionPlayedCount = Board.Get.TotalOnBoardMinionCount;
    }


    protected override void InitializeInternal()
    {
        CurrentHealth = CurrentBehaviorData.MaxHealth;
        CurrentShield = CurrentBehaviorData.MaxShield;
    }

    protected override LifeData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        return buff_data.Life;
    }

    protected override LifeData GetBuffedData(IEnumerable<LifeData> data_table)
    {
        return new LifeData(data_table, MinionPlayedCount);
    }

    protected override void PostRefreshBuffedData()
    {
        // A buff that lowers a maximum pulls the current value down; a raised maximum leaves the
        // current value as it is.
        CurrentHealth = Mathf.Min(CurrentHealth, CurrentBehaviorData.MaxHealth);
        CurrentShield = Mathf.Min(CurrentShield, CurrentBehaviorData.MaxShield);
    }
}
