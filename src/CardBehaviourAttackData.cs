/*
 * Non-generic subclass binding CardBehaviourData to AttackData, with no members of its own.
 */
using UnityEngine;

public class CardBehaviourAttackData : CardBehaviourData<AttackData>
{
}
