/*
 * ScriptableObject asset that holds capability flags and a hint type.
 */
using System;
using UnityEngine;

[Serializable]
public class HandicapType : ScriptableObject
{
    public bool CanAttack;
    public bool CanRipost;
    public bool CanTriggerEventEffects;
    public HintType HintType;
}
