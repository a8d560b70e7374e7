/*
 * Asset describing one kind of damage: its parent type, the colour of its effect text, and which
 * defences and reactions apply to it.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageType : ScriptableObject
{
    [Header("Used by damage reduction")]
    public DamageType ParentDamageType;
    public Color EffectTextColor = Color.white;
    public bool CanBeAbsorbedByDivineShield;
    public bool CanBeTaunted;
    public bool CanTriggerRipost;
}
