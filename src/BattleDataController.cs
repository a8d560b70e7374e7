/*
 * In the editor, OnValidate renames the GameObject to "BattleData_" plus the assigned asset's
 * name, or to "BattleData_Empty" when none is set.
 */
using SynoNix;
using UnityEngine;

public class BattleDataController : MonoBehaviour
{
    public BattleData BattleDataInstance;

    private void OnValidate()
    {
        gameObject.name = "BattleData_";

        if (BattleDataInstance != null)
        {
            gameObject.name += BattleDataInstance.name;
        }
        else
        {
            gameObject.name += "Empty";
        }
    }

    public bool LoadPlayerDeck()
    {
        return true;
    }
}
