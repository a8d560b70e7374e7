/*
 * Non-generic subclass binding CardBehaviourData to LifeData, with no members of its own.
 */
using UnityEngine;

public class CardBehaviourLifeData : CardBehaviourData<LifeData>
{
}
