/*
 * Groups four CardEffect fields for event damage, heal, draw and fury into one serializable class.
 */
using System;
using SynoNix;
using UnityEngine;
using DG.Tweening;

[Serializable]
public class EffectOptions
{
    public CardEffect   EventDamageEffect;
    public CardEffect   EventHealEffect;
    public CardEffect   EventDrawEffect;
    public CardEffect   EventGainFuryEffect;
};
