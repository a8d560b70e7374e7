/*
 * Tracks one side's health, mana, mana cap and fury during a battle, and tells listeners through
 * delegates whenever a value is assigned. Initialize must run first. It sets the starting values
 * from LevelData and sets the Type that HasLost and every effect routine use to find this side's
 * hand, deck and board on Board.Get. The effect routines are lazy iterators: they play a sound,
 * show a floating-number effect on the hero and yield its run and destroy routines. They change
 * the stat only after the effect, so listeners fire once the animation has played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SynoNix;
using System.Linq;
using TMPro;

public class PlayerInfos : MonoBehaviour
{
    public delegate void OnFuryValueChangedDelegate(int fury);
    public delegate void OnCurrentManaChangedDelegate();
    public delegate void OnCurrentHealthChangedDelegate();

    public OnFuryValueChangedDelegate OnFuryValueChanged;
    public OnCurrentManaChangedDelegate OnCurrentManaChanged;
    public OnCurrentHealthChangedDelegate OnCurrentHealthChanged;

    public CardEffect HealEffect;
    public CardEffect DamageEffect;
    public CardEffect ManaEffect;

    public PlayerLevelData LevelData;

    [HideInInspector]
    public int MaximumHealth;
    [HideInInspector]
    public int MaximumMana;

    private int currentHealth;

    /// <summary>
    /// The cap that mana refills to. It grows toward MaximumMana through IncrementAndRegenMana and
    /// AddManaMax.
    /// </summary>
    private int currentMaxMana;
    private int currentMana;
    private int fury;

    public void Initialize(PLAYER_TYPE player_type)
    {
        MaximumHealth = CurrentLevelData.StartHealth;
        MaximumMana = CurrentLevelData.ManaMaximum;        
        CurrentHealth = MaximumHealth;
        CurrentMana = 0;
        currentMaxMana = 0;

        // A saved cheat value above 1 replaces both the starting mana and the cap. For example, 10
        // gives 10 mana from the first turn, while 0 or 1 leaves both at 0.
        int lotOfManaCheat = 0;

        if (player_type == PLAYER_TYPE.User)
        {
            lotOfManaCheat = SaveManager.Instance.GetSavedCheatInteger(SaveManager.CheatLotOfManaUser);
        }
        else
        {
            lotOfManaCheat = SaveManager.Instance.GetSavedCheatInteger(SaveManager.CheatLotOfManaAI);
        }

        if (lotOfManaCheat > 1)
        {
            CurrentMana = lotOfManaCheat;
            currentMaxMana = lotOfManaCheat;
        }

        Type = player_type;
    }

    public void UseMana(int mana_points)
    {
        // This goes through the CurrentMana setter, so OnCurrentManaChanged fires.
        CurrentMana -= mana_points;
    }

    #region Properties
    public int CurrentMana
    {
        get { return currentMana; }
        private set
        {
            currentMana = value;

            // Fires on every assignment, even when the value is unchanged.
            if (OnCurrentManaChanged != null)
            {
                OnCurrentManaChanged();
            }
        }
    }

    public int CurrentHealth
    {
        get { return currentHealth; }
        private set
        {
            currentHealth = value;

            if (OnCurrentHealthChanged != null)
            {
                OnCurrentHealthChanged();
            }
        }
    }

    public int Fury
    {
        get { return fury; }
        set
        {
            // A negative value is stored as 0, and listeners receive the clamped value.
            fury = Mathf.Max(0, value);

            if (OnFuryValueChanged != null)
            {
                OnFuryValueChanged(fury);
            }
        }
    }

    public bool HasLost
    {
        get
        {
            // A side loses at zero or negative health, or when its hand, deck and board cards are
            // all empty at the same time.
            return CurrentHealth <= 0
                || (Board.Get.GetHand(Type).IsEmpty
                && Board.Get.GetDeck(Type).IsEmpty
                && Board.Get.GetBoardCards(Type).IsEmpty);
        }
    }

    public bool IsDamaged
    {
        get
        {
            return CurrentHealth < MaximumHealth;
        }
    }

    public PLAYER_TYPE Type { get; private set; }

    public PlayerLevelData CurrentLevelData
    {
        get
        {
            return LevelData;
        }
    }

    #endregion

    #region Effects

    /// <summary>
    /// As an iterator, this does nothing until it is enumerated. It refills mana to the cap and
    /// yields a single null step.
    /// </summary>
    public IEnumerable<Routine> RegenFullMana()
    {
        CurrentMana = currentMaxMana;
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaRegen);
        yield return null;
    }

    public IEnumerable<Routine> IncrementAndRegenMana()
    {
        // The cap is checked before ManaStep is added, so it rises by a full step while it is
        // still below MaximumMana.
        if (currentMaxMana < MaximumMana)
            currentMaxMana += LevelData.ManaStep;

        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaRegen);

        if (ManaEffect != null)
        {
            CardEffect mana_effect = CardEffect.InstantiateEffectHero(ManaEffect, Board.Get.GetBoardCards(Type).HeroPickingComponentLink, true);

            TextMeshPro text = mana_effect.GetComponentInChildren<TextMeshPro>();

            // The regen effect shows no number.
            text.text = string.Empty;

            foreach (Routine routine in CardEffect.RunEffect(mana_effect))
            {
                yield return routine;
            }

            foreach (Routine routine in CardEffect.DestroyEffect(mana_effect))
            {
                yield return routine;
            }
        }

        // Mana is refilled only after the effect routines have been yielded, whether or not
        // ManaEffect is set.
        CurrentMana = currentMaxMana;        
    }

    public IEnumerable<Routine> AddMana(int mana_to_add)
    {
        if(mana_to_add >= 0)
        {
            // Zero counts as an increase for the sound.
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaIncrease);
        }
        else
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaDecrease);
        }
        if (ManaEffect != null)
        {
            CardEffect mana_effect = CardEffect.InstantiateEffectHero(ManaEffect, Board.Get.GetBoardCards(Type).HeroPickingComponentLink, true);

            TextMeshPro text = mana_effect.GetComponentInChildren<TextMeshPro>();

            // Only positive amounts get a plus sign. Negative amounts already print their own
            // minus, and zero shows as 0.
            text.text = (mana_to_add > 0 ? "+" : "") + mana_to_add;

            foreach (Routine routine in CardEffect.RunEffect(mana_effect))
            {
                yield return routine;
            }

            foreach (Routine routine in CardEffect.DestroyEffect(mana_effect))
            {
                yield return routine;
            }
        }

        CurrentMana += mana_to_add;      
    }

    public IEnumerable<Routine> AddManaMax(int max_mana_to_add)
    {
        if (max_mana_to_add >= 0)
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaIncrease);
        }
        else
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.ManaDecrease);
        }

        // The cap changes before the effect plays and is clamped only from above. Current mana is
        // left as it is.
        currentMaxMana += max_mana_to_add;

        if (currentMaxMana > MaximumMana)
            currentMaxMana = MaximumMana;

        if (ManaEffect != null)
        {
            CardEffect mana_effect = CardEffect.InstantiateEffectHero(ManaEffect, Board.Get.GetBoardCards(Type).HeroPickingComponentLink, true);

            TextMeshPro text = mana_effect.GetComponentInChildren<TextMeshPro>();

            text.text = (max_mana_to_add > 0 ? "+" : "") + max_mana_to_add;

            foreach (Routine routine in CardEffect.RunEffect(mana_effect))
            {
                yield return routine;
            }

            foreach (Routine routine in CardEffect.DestroyEffect(mana_effect))
            {
                yield return routine;
            }
        }
    }

    public IEnumerable<Routine> TakeDamage(int damage_points  ,DamageType damage_type)
    {
        // Damage of 8 or more gives the strongest shake, 5 to 7 a medium one, and anything lower
        // the lightest.
        if(damage_points >= 8)
        {
            CameraShake.Get.Shake(0.5f, 0.15f);
        }
        else if (damage_points >= 5)
        {
            CameraShake.Get.Shake(0.2f, 0.1f);
        }
        else
        {
            CameraShake.Get.Shake(0.15f, 0.05f);
        }

        if (DamageEffect != null)
        {
            CardEffect damage_effect = CardEffect.InstantiateEffectHero(DamageEffect, Board.Get.GetBoardCards(Type).HeroPickingComponentLink, false);

            TextMeshPro text = damage_effect.GetComponentInChildren<TextMeshPro>();

            // Shown as a minus followed by the amount, so 6 becomes -6.
            text.text = "-" + damage_points;

            foreach (Routine routine in CardEffect.RunEffect(damage_effect))
            {
                yield return routine;
            }

            foreach (Routine routine in CardEffect.DestroyEffect(damage_effect))
            {
                yield return routine;
            }
        }
        
        // Health may drop below zero, and HasLost treats any value at or under zero as a loss.
        CurrentHealth -= damage_points;
    }

    public void KillPlayer()
    {
        // Sets health to 0 at once, with no effect or sound.
        CurrentHealth = 0;
    }

    public IEnumerable<Routine> Heal(int heal_points, bool clamp_to_start_health)
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.IsHealed);

        if (HealEffect != null)
        {
            CardEffect heal_effect = CardEffect.InstantiateEffectHero(HealEffect, Board.Get.GetBoardCards(Type).HeroPickingComponentLink, false);

            TextMeshPro text = heal_effect.GetComponentInChildren<TextMeshPro>();

            text.text = "+" + heal_points;

            foreach (Routine routine in CardEffect.RunEffect(heal_effect))
            {
                yield return routine;
            }

            foreach (Routine routine in CardEffect.DestroyEffect(heal_effect))
            {
                yield return routine;
            }
        }
        
        CurrentHealth += heal_points;

        // The clamp is a second assignment, so OnCurrentHealthChanged fires twice. For example,
        // health 18 of 20 healed by 5 goes to 23, then to 20.
        if (clamp_to_start_health)
        {
            CurrentHealth = Mathf.Min(MaximumHealth, CurrentHealth);
        }
    }

    #endregion
}

internal static class PlayerTypeExtensions
{
    /// <summary>
    /// Any value other than User maps to User.
    /// </summary>
    public static PLAYER_TYPE GetOtherType(this PLAYER_TYPE type)
    {
        return type == PLAYER_TYPE.User ? PLAYER_TYPE.AI : PLAYER_TYPE.User;
    }
}
