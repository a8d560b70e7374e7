/*
 * Turns one line of condition text into parsed rule objects. The base class stores the text and
 * records whether parsing worked. Each subclass splits the text on spaces and fills a list of
 * attribute, operator and value triples, plus a few derived flags. MinionCardCondition reads
 * triples until an optional count token, which gives a condition on how many board slots match.
 * PlacementRuleCondition first tries a set of keyword rules and otherwise builds an attribute
 * filter, which may become a highest or lowest search. Parsing runs inside the constructor that
 * takes text, or again through SetupFromLiteralText(string), and only that path rebuilds the
 * fields marked NonSerialized.
 */
using System.Collections.Generic;

[System.Serializable]
public abstract class CardConditionInterface
{
    /// <summary>
    /// Raw condition text. The subclass parsers rewrite it in place to strip parentheses, so after
    /// parsing it no longer holds the exact input.
    /// </summary>
    public string LiteralCondition;
    // True if LiteralCondition could be processed
    public bool ItIsValid;

    /// <summary>
    /// Each subclass implements this to parse LiteralCondition into its own fields. It logs and
    /// returns false when the text cannot be read.
    /// </summary>
    abstract public bool SetupFromLiteralText();

    /// <summary>
    /// Leaves LiteralCondition null and ItIsValid false until the string overload of
    /// SetupFromLiteralText is called.
    /// </summary>
    public CardConditionInterface() {}
    
    public CardConditionInterface(string literal_value)
    {
        LiteralCondition = literal_value;
        // Calling the abstract parser from the base constructor works because C# runs subclass
        // field initializers, such as AttributeToCheckTable, before this body. The subclass
        // constructor body has not run yet at this point.
        ItIsValid = SetupFromLiteralText();
    }

    /// <summary>
    /// Re-parses an existing instance with new text and sets ItIsValid from the parser's result.
    /// </summary>
    public void SetupFromLiteralText(string literal_value)
    {
        LiteralCondition = literal_value;
        ItIsValid = SetupFromLiteralText();
    }
}


//============================================================================================================================================================================================
// Check minion attributes with a set of parameters
//============================================================================================================================================================================================
[System.Serializable]
public class MinionCardCondition : CardConditionInterface
{
    /// <summary>
    /// Holds one entry per attribute, operator, value triple read from the text. A slot matches
    /// only when every entry holds.
    /// </summary>
    public List<CardConditionParameters> AttributeToCheckTable = new List<CardConditionParameters>();
    /// <summary>
    /// Set when the text starts with User. It is derived from the text, so it is not serialized and
    /// comes back only by parsing again.
    /// </summary>
    [System.NonSerialized]
    public bool ItMustCheckUserSlots;
    
    // How many minions to check
    [System.NonSerialized]
    public int Count = -1;


    public MinionCardCondition() {}
    
    public MinionCardCondition(string literal_value) : base (literal_value) {}
    
    //-----------------------------------------------------------------------------------------------------
    // Set attribute tables from literal condition
    //-----------------------------------------------------------------------------------------------------
    public override bool SetupFromLiteralText()
    {
        string[] _splited_text;
        int _index = 0;

        // Example: "(MinionPower > 3) x2" becomes "MinionPower > 3 x2" and splits into four
        // tokens. That yields one triple, MinionPower > 3, and sets Count to 2.
        LiteralCondition = LiteralCondition.Replace("(", string.Empty);
        LiteralCondition = LiteralCondition.Replace(")", string.Empty);
        _splited_text = LiteralCondition.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
        // Fewer than three tokens cannot hold even one attribute, operator and value triple.
        if (_splited_text.Length < 3)
        {
            UnityEngine.Debug.LogError(string.Format("Minion Condition generation error : {0}", LiteralCondition));
            return false;
        }
        
        // Tested after parentheses are removed, so "(UserMinionLife ..." also counts as a user
        // condition.
        ItMustCheckUserSlots = LiteralCondition.StartsWith("User");

        // When there is no explicit reference to the minion count, means 1 minion
        Count = 1;

        // Walks the tokens three at a time and skips joining tokens that start with &.
        while (_index < _splited_text.Length)
        {
            if (_splited_text[_index].StartsWith("&"))
            {
                _index++;
                continue;
            }

            // A token starting with x ends parsing. Its digits become Count, and any tokens after
            // it are ignored.
            if (_splited_text[_index].StartsWith("x"))
            {
                string _count_text = _splited_text[_index];
                _count_text = _count_text.Remove(0, 1);
                // A bare "x" or digits that do not parse fail the whole condition. TryParse writes
                // Count directly, so it is 0 after a failed parse.
                if ((_count_text.Length == 0) || (int.TryParse(_count_text, out Count) == false))
                {
                    UnityEngine.Debug.LogError(string.Format("Minion Condition generation error : {0}", LiteralCondition));
                    return false;
                }

                return true;
            }
            
            CardConditionParameters _new_parameters = new CardConditionParameters();
            // A name with no operator and value after it, such as a trailing "MinionLife >", makes
            // the text invalid.
            if ((_index + 2) >= _splited_text.Length)
            {
                UnityEngine.Debug.LogError(string.Format("Minion Condition generation error : {0}", LiteralCondition));
                return false;
            }
            
            _new_parameters.Operator = _splited_text[_index + 1];
            _new_parameters.Value = _splited_text[_index + 2];
            
            _new_parameters.AttributeName = _splited_text[_index];
            AttributeToCheckTable.Add(_new_parameters);
                
            _index += 3;
        }
        
        return true;
    }
}


//============================================================================================================================================================================================
// Placement rule built from a literal text and a set of parameters
//============================================================================================================================================================================================
public class PlacementRuleCondition : CardConditionInterface
{
    /// <summary>
    /// Filled only for attribute-filter, highest and lowest rules. Keyword rules return before any
    /// triple is read.
    /// </summary>
    public List<CardConditionParameters> AttributeToCheckTable = new List<CardConditionParameters>();
    /// <summary>
    /// Taken from the first token for keyword rules. Otherwise it is AttributeFilter, switched to
    /// Highest or Lowest when a value reads HIGHEST or LOWEST.
    /// </summary>
    [System.NonSerialized]
    public PLACEMENT_RULE_TYPE RuleType;
    /// <summary>
    /// Reset to false on every parse. When it is true, the checker adds neighbouring occupied slots
    /// instead of the matched slot.
    /// </summary>
    [System.NonSerialized]
    public bool ItMustSelectAdjacentSlot;
    /// <summary>
    /// Set from the Hero token, or from the first triple's attribute name starting with User.
    /// </summary>
    [System.NonSerialized]
    public bool ItMustCheckUserSlots;

    public PlacementRuleCondition() {}
    
    public PlacementRuleCondition(string literal_value) : base (literal_value) {}
    
    //-----------------------------------------------------------------------------------------------------
    // Set attribute tables from literal condition
    //-----------------------------------------------------------------------------------------------------
    public override bool SetupFromLiteralText()
    {
        string[] _splited_text;
        int _index = 0;

        // Parentheses become spaces here rather than being removed, so they also act as token
        // separators.
        LiteralCondition = LiteralCondition.Replace("(", " ");
        LiteralCondition = LiteralCondition.Replace(")", " ");
        _splited_text = LiteralCondition.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
        if (_splited_text.Length == 0)
        {
            UnityEngine.Debug.LogWarning(string.Format("Invalid placement rule : {0}", LiteralCondition));
            return false;
        }
        
        ItMustSelectAdjacentSlot = false;
        // Uses Contains rather than equality, so both "Hero" and "UserHero" match. A leading User
        // picks the user side.
        if (_splited_text[_index].Contains("Hero"))
        {
            RuleType = PLACEMENT_RULE_TYPE.Hero;
            ItMustCheckUserSlots = _splited_text[_index].StartsWith("User");
            return true;
        }
        // Keyword rules need only the first token, and anything after it is ignored.
        if (_splited_text[_index] == "LeftMostEmptyAISlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.LeftMostEmptyAISlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyUserSlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyUserSlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyAISlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyAISlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyAISlotFrontOfUserEmptySlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfUserEmptySlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyUserSlotFrontOfEmptyAISlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyUserSlotFrontOfEmptyAISlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyAISlotFrontOfLockedUserSlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfLockedUserSlot;
            return true;
        }
        if (_splited_text[_index] == "RandomEmptyAISlotFrontOfUserMinion")
        {
            RuleType = PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfUserMinion;
            return true;
        }
        if (_splited_text[_index] == "LeftMostAIMinionInFrontOfEmptyUserSlot")
        {
            RuleType = PLACEMENT_RULE_TYPE.LeftMostAIMinionInFrontOfEmptyUserSlot;
            return true;
        }

        // Possible option LR
        if (_splited_text[_index].StartsWith("LR"))
        {
            UnityEngine.Debug.LogWarning("LR option is no more supported in placement rules.");
            // Skips the LR token so parsing continues with the triples that follow it.
            _index++;
        }

        // Default for any text that is not a keyword. HIGHEST or LOWEST values below override it.
        RuleType = PLACEMENT_RULE_TYPE.AttributeFilter;

        while (_index < _splited_text.Length)
        {
            if (_splited_text[_index].StartsWith("&"))
            {
                _index++;
                continue;
            }

            CardConditionParameters _new_parameters = new CardConditionParameters();
            // An incomplete trailing triple makes the whole rule invalid.
            if ((_index + 2) >= _splited_text.Length)
            {
                UnityEngine.Debug.LogWarning(string.Format("Invalid placement rule : {0}", LiteralCondition));
                _new_parameters.Operator = "=";
                _new_parameters.Value = "0";
                return false;
            }
            _new_parameters.Operator = _splited_text[_index + 1];
            _new_parameters.Value = _splited_text[_index + 2];
            // Only the first triple decides the user side. For "UserMinionLife = LOWEST" this
            // becomes true and RuleType becomes Lowest.
            if ((AttributeToCheckTable.Count == 0) && (_splited_text[_index].StartsWith("User")))
            {
                ItMustCheckUserSlots = true;
            }
            _new_parameters.AttributeName = _splited_text[_index];
            AttributeToCheckTable.Add(_new_parameters);
            // The last HIGHEST or LOWEST value read decides the rule type. Such a triple still
            // stores its operator, but the checker's highest and lowest search never reads it.
            if (_new_parameters.Value == "HIGHEST")
            {
                RuleType = PLACEMENT_RULE_TYPE.Highest;
            }
            else if (_new_parameters.Value == "LOWEST")
            {
                RuleType = PLACEMENT_RULE_TYPE.Lowest;
            }
            _index += 3;
        }

        return true;
    }
}
