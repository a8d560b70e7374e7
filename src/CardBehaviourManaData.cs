/*
 * Non-generic subclass binding CardBehaviourData to ManaData, with no members of its own.
 */
using UnityEngine;

public class CardBehaviourManaData : CardBehaviourData<ManaData>
{
}
