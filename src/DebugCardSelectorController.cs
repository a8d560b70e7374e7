/*
 * Runs an editor-only check of attribute conditions. It writes fixed values into the shared
 * CardConditionChecker attribute table and evaluates a series of sample comparisons against them,
 * to be inspected in a debugger.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugCardSelectorController : MonoBehaviour
{
    void Awake()
    {
        // Debug for card conditions, only works in editor
        if (!Application.isEditor)
        {
            // Disabling the component here stops Unity from calling Start. Outside the editor, the
            // shared attribute table is left untouched.
            enabled = false;
            return;
        }
    }
    void Start ()
	{
	    // First system
        CardConditionChecker.SetAttribute("HandCardCount", 2);
        // These writes go into the same static AttributeList the battle uses and replace any
        // values stored under these names.
        CardConditionChecker.SetAttribute("MinionCount", 1);
        CardConditionChecker.SetAttribute("Hp", 50);
        CardConditionChecker.SetAttribute("UserHp", 100);
        CardConditionChecker.SetAttribute("HpMax", 100);
        CardConditionChecker.SetAttribute("UserHpMax", 100);
        // Each call overwrites _result. Against the values above, 2 == 2 and 50 < 100 hold, while
        // 2 > 2 and 100 < 100 do not.
        bool _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("HandCardCount == 2"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("HandCardCount > 2"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("HandCardCount >= 2"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("HandCardCount < 2"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("HandCardCount <= 2"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("MinionCount <= 3"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("MinionCount > 0"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("MinionCount < 1"));
        // CheckParametersWithValue looks up a right-hand value that is not a number in the
        // attribute table, so HpMax stands for the 100 set above.
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("Hp == HpMax"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("Hp < HpMax"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("UserHp < UserHpMax"));
        _result = CardConditionChecker.IsAttributeConditionMatched(new AttributeCardCondition("UserHp == UserHpMax"));
    }
}
