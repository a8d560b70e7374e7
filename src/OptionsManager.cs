/*
 * Groups battle tuning values into serializable option classes that the Unity inspector can edit,
 * and exposes them through the OptionsManager singleton. SetCurrentOptions stores a
 * BattleOptionsData and then runs CheckOptionsDataValue.
 */
using UnityEngine;
using SynoNix;
using DG.Tweening;
using System;

[System.Serializable]
public class AIOptions
{
    public float MinimumValueToPickEquipmentCard;

    public float FromHandToTargetTweenDuration = 1f;
    public float FromHandToTargetEquipmentTweenDuration = 1.3f;
}

[System.Serializable]
public class CameraOptions
{
    public Ease EaseFunction;

    public float TransitionDuration = 1f;

    public float NormalOrthographicSize = 6.0f;
    public float BattleOrthographicSize = 3.0f;
}

[System.Serializable]
public class AnimationOptions
{
    public float InitialDraftCompleteDrawCardTimer = 0.5f;
    public float InitialDraftDrawAnimatorSpeed = 1.0f;
    public float DrawTweenDuration = 0.25f;
}

[System.Serializable]
public class TimeScaleOptions
{
    public float FastForwardTimeScale = 5f;
    public float FastForwardLerpSpeed = 2f;
}

[System.Serializable]
public class PlayerTurnOptions
{
    public float ReadyPhaseDuration = 15f;
    public float TurnDuration = 30f;
}

public class OptionsManager : Singleton<OptionsManager>
{
    /// <summary>
    /// Only SetCurrentOptions assigns this, and it stays null until a non-null value is passed.
    /// </summary>
    public BattleOptionsData CurrentOptions { get; private set; }

    public AIOptions AIOptions;
    public CameraOptions CameraOptions;
    public AnimationOptions AnimationOptions;
    public EffectOptions EffectOptions;
    public TimeScaleOptions TimeScaleOptions;
    public PlayerTurnOptions PlayerTurnOptions;

    public float PickedCardYOffset = 1f;

    public void SetCurrentOptions(BattleOptionsData options)
    {
        // A null argument is ignored, so the previous options stay current.
        if (options != null)
        {
            CurrentOptions = options;
            CheckOptionsDataValue();
        }
    }
    
    public void CheckOptionsDataValue()
    {
        
    }
}
