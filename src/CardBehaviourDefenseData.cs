/*
 * Non-generic subclass binding CardBehaviourData to DefenseData, with no members of its own.
 */
using UnityEngine;

public class CardBehaviourDefenseData : CardBehaviourData<DefenseData>
{
}
