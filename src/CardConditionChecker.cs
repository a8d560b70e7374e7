/*
 * Evaluates parsed card conditions and placement rules against a snapshot of the battle held in
 * static fields that every caller shares. UpdateConstantValues and UpdateValues fill AttributeList
 * with named integers and rebuild the two per-slot tables from the board, so they must run before
 * any check reads them. IsConditionTableMatched tests attribute conditions against AttributeList
 * and minion conditions against the slot tables. GetSlotToUseByAIFromRuleTable walks placement
 * rules in order, gathers candidate slot indexes and picks one at random, falling back to any
 * usable slot. Both record progress in LastFailure, and every comparison goes through
 * CheckParametersWithValue, whose value may be a number or an AttributeList key.
 */
using System.Collections.Generic;
using UnityEngine;

// Functions to check a card condition depending upon the game state.
public class CardConditionChecker
{
    // Table which contains values of previous/actual players board
    public static List<BoardValuesSlotData> AISlotDataTable = new List<BoardValuesSlotData>();
    /// <summary>
    /// Indexed by the same slot number as AISlotDataTable. The checks read both tables at one
    /// index, and ComputeSlotDataTable builds each with MaxCardsOnBoard entries.
    /// </summary>
    public static List<BoardValuesSlotData> UserSlotDataTable = new List<BoardValuesSlotData>();

    // Last failure type
    public static CardConditionFailure LastFailure = new CardConditionFailure();
    public static CardUsageManager CardUsage = new CardUsageManager();

    // Attribute value table
    public static Dictionary<string, int> AttributeList = new Dictionary<string, int>();

    /// <summary>
    /// Returned by the Hero rule in place of a board index. Callers must treat it as the hero and
    /// not index a slot table with it.
    /// </summary>
    public static int HeroSimulatedSlotIndex = 1000; // HERO cannot be on the board, simulated value

    // Check all conditions of the table
    public static bool IsConditionTableMatched(List<CardConditionInterface> card_condition_table)
    {
        // ConditionIndex counts passed conditions, so on failure it holds the index of the failing
        // entry. Type stays Attribute even when that entry is a minion condition.
        LastFailure.Type = CARD_CONDITION_FAILURE_TYPE.Attribute;
        LastFailure.ConditionIndex = 0;

        foreach (CardConditionInterface _condition in card_condition_table)
        {
            // Uses an exact type comparison. Entries of any other type, including subclasses, are
            // not checked and cannot fail the table.
            if (_condition.GetType() == typeof(AttributeCardCondition))
            {
                if (IsAttributeConditionMatched(_condition as AttributeCardCondition) == false)
                {
                    return false;
                }
            }
            else if (_condition.GetType() == typeof(MinionCardCondition))
            {
                if (IsMinionConditionMatched(_condition as MinionCardCondition) == false)
                {
                    return false;
                }
            }

            LastFailure.ConditionIndex++;
        }

        // Reached only when every entry passed. An empty table also ends here and counts as
        // matched.
        LastFailure.Type = CARD_CONDITION_FAILURE_TYPE.None;
        LastFailure.ConditionIndex = -1;

        return true;
    }

    // Compute board slot to use with placement rule condition table
    // Return free slot index in board to use depending of RuleType
    public static int GetSlotToUseByAIFromRuleTable(List<PlacementRuleCondition> placement_rule_condition_table, bool it_is_in_target_mode, out PLAYER_TYPE selected_slot_player_type, int excluded_slot_index = -1)
    {
        int _card_index;
        // Shared across rules but always empty when a rule starts. Any rule that adds an index
        // returns from inside the loop.
        List<int> _free_slot_indexes = new List<int>();
        selected_slot_player_type = PLAYER_TYPE.AI;

        // Type only ever gets None in this method. ConditionIndex ends as the number of rules that
        // found no slot.
        LastFailure.Type = CARD_CONDITION_FAILURE_TYPE.None;
        LastFailure.ConditionIndex = 0;

        foreach (PlacementRuleCondition _placement_rule_condition in placement_rule_condition_table)
        {
            // Each rule starts on the AI board, so a User rule that found nothing does not leave
            // its side to the rules after it.
            selected_slot_player_type = PLAYER_TYPE.AI;
            switch (_placement_rule_condition.RuleType)
            {
                case PLACEMENT_RULE_TYPE.Hero:
                    selected_slot_player_type = _placement_rule_condition.ItMustCheckUserSlots ? PLAYER_TYPE.User : PLAYER_TYPE.AI;
                    Debug.Log(string.Format("{0} rule used : {1} {2}.", it_is_in_target_mode ? "Target" : "Placement", selected_slot_player_type.ToString(), _placement_rule_condition.RuleType.ToString()));
                    // Hero returns at once, so rules after it are never tried and
                    // excluded_slot_index plays no part.
                    return HeroSimulatedSlotIndex; // Slot is not used it's dedicated to hero

                // LeftMost rules return their first match directly instead of collecting
                // candidates for the random pick.
                case PLACEMENT_RULE_TYPE.LeftMostEmptyAISlot:
                    for (_card_index = 0; _card_index < AISlotDataTable.Count; ++_card_index)
                    {
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable())
                        {
                            Debug.Log(string.Format("{0} rule used : {1} {2}.", it_is_in_target_mode ? "Target" : "Placement", selected_slot_player_type.ToString(), _placement_rule_condition.RuleType.ToString()));
                            return _card_index;
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.LeftMostAIMinionInFrontOfEmptyUserSlot:
                    for (_card_index = 0; _card_index < AISlotDataTable.Count; ++_card_index)
                    {
                        // Needs an AI slot that is not available facing a user slot at the same
                        // index that is available.
                        if ((_card_index != excluded_slot_index) && !AISlotDataTable[_card_index].IsAvailable() && UserSlotDataTable[_card_index].IsAvailable())
                        {
                            Debug.Log(string.Format("{0} rule used : {1} {2}.", it_is_in_target_mode ? "Target" : "Placement", selected_slot_player_type.ToString(), _placement_rule_condition.RuleType.ToString()));
                            return _card_index;
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyUserSlot:
                    // The returned index then refers to the user board, which
                    // selected_slot_player_type reports to the caller.
                    selected_slot_player_type = PLAYER_TYPE.User;
                    for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
                    {
                        if ((_card_index != excluded_slot_index) && UserSlotDataTable[_card_index].IsAvailable())
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyAISlot:
                    for (_card_index = 0; _card_index < AISlotDataTable.Count; ++_card_index)
                    {
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable())
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfLockedUserSlot:
                    for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
                    {
                        // ComputeSlotDataTable sets ItIsLocked only on empty locked slots. This
                        // therefore collects available AI slots opposite a locked, empty user
                        // slot.
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable() && UserSlotDataTable[_card_index].ItIsLocked)
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyUserSlotFrontOfEmptyAISlot:
                    selected_slot_player_type = PLAYER_TYPE.User;
                    for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
                    {
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable() && UserSlotDataTable[_card_index].IsAvailable())
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfUserEmptySlot:
                    for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
                    {
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable() && UserSlotDataTable[_card_index].IsAvailable())
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.RandomEmptyAISlotFrontOfUserMinion:
                    for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
                    {
                        // ItIsUsed marks an occupied slot, so this collects available AI slots
                        // facing a user minion.
                        if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable() && UserSlotDataTable[_card_index].ItIsUsed)
                        {
                            _free_slot_indexes.Add(_card_index);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.Highest:
                case PLACEMENT_RULE_TYPE.Lowest:
                    {
                        // Holds every slot tied for the best value so far. A better value clears
                        // it.
                        List<int> _found_slot_indexes = new List<int>();
                        // Seeded by the first candidate slot's value (no slot found yet), so
                        // negative values count for Highest and positive ones for Lowest.
                        int _attribute_value = 0;
                        List<BoardValuesSlotData> _list_to_use = new List<BoardValuesSlotData>();

                        // Target mode searches the side the rule names. Placement always reports
                        // the AI side.
                        if (it_is_in_target_mode)
                        {
                            // Target : search where it can be applied
                            selected_slot_player_type = _placement_rule_condition.ItMustCheckUserSlots ? PLAYER_TYPE.User : PLAYER_TYPE.AI;
                            if (selected_slot_player_type == PLAYER_TYPE.User)
                            {
                                _list_to_use = UserSlotDataTable;
                            }
                            else
                            {
                                _list_to_use = AISlotDataTable;
                            }
                        }
                        else
                        {
                            // Placement : search where it can be placed
                            selected_slot_player_type = PLAYER_TYPE.AI;
                            _list_to_use = UserSlotDataTable;
                        }

                        for (_card_index = 0; _card_index < _list_to_use.Count; ++_card_index)
                        {
                            if ((_card_index != excluded_slot_index))
                            {
                                if (it_is_in_target_mode)
                                {
                                    // Target : search where it can be applied
                                    if (_placement_rule_condition.ItMustCheckUserSlots)
                                    {
                                        // A target must be an unlocked, occupied slot on the
                                        // chosen side.
                                        if ((UserSlotDataTable[_card_index].ItIsLocked) || (UserSlotDataTable[_card_index].ItIsUsed == false))
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if ((AISlotDataTable[_card_index].ItIsLocked) || (AISlotDataTable[_card_index].ItIsUsed == false))
                                        {
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Placement : search where it can be placed
                                    if (AISlotDataTable[_card_index].IsAvailable() == false)
                                    {
                                        continue;
                                    }
                                    // For a user-checking rule in placement, the facing user slot
                                    // must not be available, the opposite of the AI slot test
                                    // above.
                                    if (_placement_rule_condition.ItMustCheckUserSlots)
                                    {
                                        // If I must check "user fields"
                                        if (UserSlotDataTable[_card_index].IsAvailable())
                                        {
                                            continue;
                                        }
                                    }
                                }

                                // Go through all rules to get the first free slot index that fit
                                foreach (CardConditionParameters _rule_parameters in _placement_rule_condition.AttributeToCheckTable)
                                {
                                    int _value = _list_to_use[_card_index].GetSlotAttributeValue(_rule_parameters.AttributeName);
                                    // Each parameter is compared on its own against one running
                                    // value. Example for Lowest with values 5, 2, 2 in slots 0, 1,
                                    // 3: slot 0 seeds 5, slot 1 replaces it with 2, and slot 3
                                    // ties and is added, giving candidates 1 and 3.
                                    if ((_found_slot_indexes.Count == 0) ||
                                        ((_placement_rule_condition.RuleType == PLACEMENT_RULE_TYPE.Highest) && (_value > _attribute_value)) ||
                                        ((_placement_rule_condition.RuleType == PLACEMENT_RULE_TYPE.Lowest) && (_value < _attribute_value)))
                                    {
                                        _attribute_value = _value;
                                        _found_slot_indexes.Clear();
                                        _found_slot_indexes.Add(_card_index);
                                    }
                                    else if (_value == _attribute_value)
                                    {
                                        _found_slot_indexes.Add(_card_index);
                                    }
                                }
                            }
                        }

                        // Add valid elements
                        foreach (int _found_slot_index in _found_slot_indexes)
                        {
                            // All tied slots become candidates, so the random pick below chooses
                            // among equally good slots.
                            AddSlotOrAdjacentSlots(_found_slot_index, _list_to_use, _placement_rule_condition.ItMustSelectAdjacentSlot, _free_slot_indexes);
                        }
                    }
                    break;

                case PLACEMENT_RULE_TYPE.AttributeFilter:
                    {
                        List<BoardValuesSlotData> _list_to_use = new List<BoardValuesSlotData>();
                        if (it_is_in_target_mode)
                        {
                            // Target : search where it can be applied
                            selected_slot_player_type = _placement_rule_condition.ItMustCheckUserSlots ? PLAYER_TYPE.User : PLAYER_TYPE.AI;
                            if (selected_slot_player_type == PLAYER_TYPE.User)
                            {
                                _list_to_use = UserSlotDataTable;
                            }
                            else
                            {
                                _list_to_use = AISlotDataTable;
                            }
                        }
                        else
                        {
                            // Placement : search where it can be placed
                            selected_slot_player_type = PLAYER_TYPE.AI;
                            // Placement filters on the AI board.
                            // CheckIfSlotMatchesRuleAttributeTable still reads both tables per
                            // slot.
                            _list_to_use = AISlotDataTable;
                        }

                        for (_card_index = 0; _card_index < _list_to_use.Count; ++_card_index)
                        {
                            if ((_card_index != excluded_slot_index) && CheckIfSlotMatchesRuleAttributeTable(_card_index, _placement_rule_condition.AttributeToCheckTable, _placement_rule_condition.ItMustCheckUserSlots, it_is_in_target_mode))
                            {
                                AddSlotOrAdjacentSlots(_card_index, _list_to_use, _placement_rule_condition.ItMustSelectAdjacentSlot, _free_slot_indexes);
                            }
                        }

                    }
                    break;
            }

            // The first rule that yields any candidate decides the result, and later rules are not
            // evaluated.
            if (_free_slot_indexes.Count > 0)
            {
                // The int overload of Range excludes its upper bound. Three candidates give an
                // index of 0, 1 or 2.
                int _rand_index = UnityEngine.Random.Range(0, _free_slot_indexes.Count);
                // For the enum's zero value and for Highest and Lowest, the log also includes the
                // rule text.
                if ((_placement_rule_condition.RuleType == default(PLACEMENT_RULE_TYPE)) || (_placement_rule_condition.RuleType == PLACEMENT_RULE_TYPE.Highest) || (_placement_rule_condition.RuleType == PLACEMENT_RULE_TYPE.Lowest))
                {
                    Debug.Log(string.Format("{0} rule used : {1} on {2} slot #{3} - ({4}).", it_is_in_target_mode ? "Target" : "Placement", _placement_rule_condition.RuleType.ToString(), selected_slot_player_type.ToString(), _free_slot_indexes[_rand_index].ToString(), _placement_rule_condition.LiteralCondition));
                }
                else
                {
                    Debug.Log(string.Format("{0} rule used : {1} on {2} slot #{3}.", it_is_in_target_mode ? "Target" : "Placement", _placement_rule_condition.RuleType.ToString(), selected_slot_player_type.ToString(), _free_slot_indexes[_rand_index].ToString()));
                }
                return _free_slot_indexes[_rand_index];
            }

            // Counts a rule that produced no candidate before the next one is tried.
            LastFailure.ConditionIndex++;
        }

        // By default Hero tried to attack randomly
        if (it_is_in_target_mode)
        {
            // When no rule matched, targeting falls back to any occupied user slot and placement
            // to any available AI slot. Both still skip excluded_slot_index.
            selected_slot_player_type = PLAYER_TYPE.User;
            for (_card_index = 0; _card_index < UserSlotDataTable.Count; ++_card_index)
            {
                if ((_card_index != excluded_slot_index) && (UserSlotDataTable[_card_index].ItIsUsed))
                {
                    _free_slot_indexes.Add(_card_index);
                }
            }
        }
        else
        {
            selected_slot_player_type = PLAYER_TYPE.AI;
            for (_card_index = 0; _card_index < AISlotDataTable.Count; ++_card_index)
            {
                if ((_card_index != excluded_slot_index) && AISlotDataTable[_card_index].IsAvailable())
                {
                    _free_slot_indexes.Add(_card_index);
                }
            }
        }
        if (_free_slot_indexes.Count > 0)
        {
            int _rand_index = UnityEngine.Random.Range(0, _free_slot_indexes.Count);
            Debug.Log(string.Format("{0} rule used : Random on {1} slot #{2}.", it_is_in_target_mode ? "Target" : "Placement", selected_slot_player_type.ToString(), _free_slot_indexes[_rand_index].ToString()));

            return _free_slot_indexes[_rand_index];
        }

        Debug.Log(string.Format("{0} rule used : No slot or target found.", it_is_in_target_mode ? "Target" : "Placement"));
        // -1 means no slot was found. selected_slot_player_type keeps the fallback side set above.
        return -1;
    }

    //-----------------------------------------------------------------------------------------------------
    // Check if there is matching field for the specified minion set of condition
    //-----------------------------------------------------------------------------------------------------
    public static bool IsMinionConditionMatched(MinionCardCondition condition_to_check)
    {
        List<BoardValuesSlotData> _table_to_use = new List<BoardValuesSlotData>();

        int _card_index;
        // Counts down from the required number. Example: Count 2 with matches at slots 0 and 3
        // returns true at slot 3.
        int _minion_to_find = condition_to_check.Count;
        // The chosen table only sets how many slots are scanned. Each attribute picks the user or
        // AI table by its own name prefix.
        if (condition_to_check.ItMustCheckUserSlots)
        {
            _table_to_use = UserSlotDataTable;
        }
        else
        {
            _table_to_use = AISlotDataTable;
        }

        for (_card_index = 0; _card_index < _table_to_use.Count; ++_card_index)
        {
            if (CheckIfSlotMatchesMinionConditionAttributeTable(_card_index, condition_to_check.AttributeToCheckTable))
            {
                _minion_to_find--;
                // A Count of 0 or less still needs one matching slot before this returns true.
                if (_minion_to_find <= 0)
                {
                    return true;
                }
            }
        }

        // Not found
        return false;
    }

    //-----------------------------------------------------------------------------------------------------
    // Check if there is matching field for the specified set of condition
    //-----------------------------------------------------------------------------------------------------
    public static bool IsAttributeConditionMatched(AttributeCardCondition condition_to_check)
    {
		// Unknown names log and fail, so UpdateValues or SetAttribute must have stored the
		// attribute first.
		if (!AttributeList.ContainsKey (condition_to_check.AttributeName))
		{
			Debug.LogError("Invalid CardCondition attribute name : " + condition_to_check.AttributeName);
			return false;
		}

        // Condition defined by user
        return CheckParametersWithValue(AttributeList[condition_to_check.AttributeName], condition_to_check.Parameters);
    }

    // Update generic values of the board and players
    public static void UpdateConstantValues()
    {
        // Condition values can name these constants, such as MID_POWER, and
        // CheckParametersWithValue resolves them.
        SetAttribute("LOW_POWER", BattleManager.Get.LowPowerValue);
        SetAttribute("MID_POWER", BattleManager.Get.MidPowerValue);
        SetAttribute("HIGH_POWER", BattleManager.Get.HighPowerValue);
        SetAttribute("MAX_POWER", BattleManager.Get.MaximumPowerValue);
        // Uses integer division: a maximum of 100 gives 50 for HALF_HP and 33 for THIRD_HP.
        SetAttribute("HALF_HP", BattleManager.OpponentInfos.MaximumHealth/2);
        SetAttribute("THIRD_HP", BattleManager.OpponentInfos.MaximumHealth/3);
        SetAttribute("USER_HALF_HP", BattleManager.PlayerInfos.MaximumHealth/2);
        SetAttribute("USER_THIRD_HP", BattleManager.PlayerInfos.MaximumHealth/3);
    }

    // Update generic values of the board and players
    public static void UpdateValues()
    {
        int _minion_count, _played_minion_count, _free_slot_count;

        // AI info
        ComputeSlotDataTable(Board.Get.GetBoardCards(PLAYER_TYPE.AI), AISlotDataTable, false, out _played_minion_count, out _free_slot_count);
        SetAttribute("PlayedMinionCount", _played_minion_count);
        SetAttribute("MinionCount", _played_minion_count);
        SetAttribute("FreeSlotCount", _free_slot_count);
        SetAttribute("HandCardCount", Board.Get.GetDeck(PLAYER_TYPE.AI).Hand.CardsInHand);
        SetAttribute("Hp", BattleManager.OpponentInfos.CurrentHealth);
        SetAttribute("HpMax", BattleManager.OpponentInfos.MaximumHealth);
        // Health missing from the maximum: a maximum of 100 and current health of 70 give 30.
        SetAttribute("HpDamage", BattleManager.OpponentInfos.MaximumHealth - BattleManager.OpponentInfos.CurrentHealth);
        SetAttribute("Mana", BattleManager.OpponentInfos.CurrentMana);

        // User info
        ComputeSlotDataTable(Board.Get.GetBoardCards(PLAYER_TYPE.User), UserSlotDataTable, true, out _minion_count, out _free_slot_count);
        SetAttribute("UserPlayedMinionCount", _minion_count);
        SetAttribute("UserMinionCount", _minion_count);
        SetAttribute("UserFreeSlotCount", _free_slot_count);
        SetAttribute("UserHandCardCount", Board.Get.GetDeck(PLAYER_TYPE.User).Hand.CardsInHand);
        SetAttribute("UserHp", BattleManager.PlayerInfos.CurrentHealth);
        SetAttribute("UserHpMax", BattleManager.PlayerInfos.MaximumHealth);
        SetAttribute("UserMana", BattleManager.PlayerInfos.CurrentMana);
        SetAttribute("UserHpDamage", BattleManager.PlayerInfos.MaximumHealth - BattleManager.PlayerInfos.CurrentHealth);

        // Generic info
        Board.Get.TotalOnBoardMinionCount = _minion_count + _played_minion_count;
        // The sum of occupied slots on both sides, which is also written back to the board.
        SetAttribute("TotalPlayedMinionCount", Board.Get.TotalOnBoardMinionCount);
    }

    // Create condition table from literal condition entries
    public static bool ComputeConditionTable(List<string> literal_condition_string_table, out List<CardConditionInterface> condition_table)
    {
        // Stays true only if every entry other than "none" parsed. Invalid entries are left out,
        // but the valid ones are still returned.
        bool _result = true;

        condition_table = new List<CardConditionInterface>();
        foreach (string _condition in literal_condition_string_table)
        {
            if (_condition != "none")
            {
                // Text starting with a parenthesis, Minion or UserMinion is parsed as a minion
                // condition. Everything else is parsed as an attribute condition.
                if ((_condition.StartsWith("(")) || (_condition.StartsWith("Minion")) || (_condition.StartsWith("UserMinion")))
                {
                    MinionCardCondition _minion_card_condition = new MinionCardCondition(_condition);
                    if (_minion_card_condition.ItIsValid)
                    {
                        condition_table.Add(_minion_card_condition);
                    }
                    else
                    {
                        _result = false;
                    }
                }
                else
                {
                    AttributeCardCondition _attribute_card_condition = new AttributeCardCondition(_condition);
                    if (_attribute_card_condition.ItIsValid)
                    {
                        condition_table.Add(_attribute_card_condition);
                    }
                    else
                    {
                        _result = false;
                    }
                }
            }
        }
        return _result;
    }

    public static bool ComputePlacementRuleTable(List<string> literal_condition_string_table, out List<PlacementRuleCondition> condition_table)
    {
        // Works like ComputeConditionTable, but skips empty strings instead of "none". The output
        // keeps input order, which is the priority order GetSlotToUseByAIFromRuleTable follows.
        bool _result = true;

        condition_table = new List<PlacementRuleCondition>();
        foreach (string _condition in literal_condition_string_table)
        {
            if (_condition != string.Empty)
            {
                PlacementRuleCondition _placement_rule_condition = new PlacementRuleCondition(_condition);
                if (_placement_rule_condition.ItIsValid)
                {
                    condition_table.Add(_placement_rule_condition);
                }
                else
                {
                    _result = false;
                }
            }
        }
        return _result;
    }

    // AI attributes
    public static void SetAttribute(string attribute_name, int attribute_value)
    {
        // Inserts or overwrites, so a later call replaces the earlier value under the same name.
        if (AttributeList.ContainsKey(attribute_name))
        {
            AttributeList[attribute_name] = attribute_value;
        }
        else
        {
            AttributeList.Add(attribute_name, attribute_value);
        }
    }

    // Reset LastFailure variable
    public static void ResetLastFailure()
    {
        // The same cleared state IsConditionTableMatched leaves on success, plus an empty card
        // name.
        LastFailure.Type = CARD_CONDITION_FAILURE_TYPE.None;
        LastFailure.CardName = string.Empty;
        LastFailure.ConditionIndex = -1;
    }

    // Prepare slot data table for rules use
    public static void ComputeSlotDataTable(BoardCards board_cards, List<BoardValuesSlotData> slot_data_table, bool it_is_for_user_slots, out int minion_count, out int free_slot_count)
    {
        minion_count = 0;
        free_slot_count = 0;

        // Create new table if we need
        if (slot_data_table.Count == 0)
        {
            // Entries are created only once. Later calls overwrite the same BoardValuesSlotData
            // objects.
            for (int _slot_index = 0; _slot_index < BattleManager.Get.BattleData.BattleOptions.MaxCardsOnBoard; _slot_index++)
            {
                slot_data_table.Add(new BoardValuesSlotData());
            }
        }

        for (int _slot_index = 0; _slot_index < BattleManager.Get.BattleData.BattleOptions.MaxCardsOnBoard; ++_slot_index)
        {
            BoardCard _card = board_cards.GetCardAtIndex(_slot_index);
            // Cleared for every slot, so a slot unlocked since the last call loses the flag.
            slot_data_table[_slot_index].ItIsLocked = false;
            if (_card == null)
            {
                slot_data_table[_slot_index].SetUnused();
                // A locked empty slot is not counted as free. Example: five slots holding two
                // minions and one locked empty slot give minion_count 2 and free_slot_count 2.
                if ((board_cards.GetSlotAtIndex(_slot_index).IsLocked))
                {
                    slot_data_table[_slot_index].ItIsLocked = true;
                }
                else
                {
                    free_slot_count++;
                }
            }
            else
            {
                slot_data_table[_slot_index].ItIsUsed = true;
                // Copying every references is just too much, so we copy what we can use for placement
                slot_data_table[_slot_index].SetSlotAttribute("MinionLife", _card.Life.CurrentHealth, it_is_for_user_slots);
                slot_data_table[_slot_index].SetSlotAttribute("MinionPower", _card.CardData.PowerValue, it_is_for_user_slots);
                slot_data_table[_slot_index].SetSlotAttribute("MinionManaCost", _card.Mana.Data.Data.ManaCost, it_is_for_user_slots);
                slot_data_table[_slot_index].SetSlotAttribute("MinionAttack", _card.Attack.CurrentBehaviorData.AttackPoints, it_is_for_user_slots);
                slot_data_table[_slot_index].SetSlotAttribute("MinionDamage", _card.Life.CurrentBehaviorData.MaxHealth - _card.Life.CurrentHealth, it_is_for_user_slots);
                // Sex is stored through an int cast, like the other slot attributes.
                slot_data_table[_slot_index].SetSlotAttribute("MinionType", (int)_card.CardData.Sex, it_is_for_user_slots);

                minion_count++;
            }
        }
    }

//-----------------------------------------------------------------------------------------------------
// Condition validation
//-----------------------------------------------------------------------------------------------------

    // Check a parameter with a constant value
    private static bool CheckParametersWithValue(int board_value, CardConditionParameters condition_parameters)
    {
        int _condition_value = 0;
        // A value that is not a number is looked up in AttributeList. For example, "Hp < HpMax"
        // compares against the stored HpMax.
        if (int.TryParse(condition_parameters.Value, out _condition_value) == false)
        {
            if (AttributeList.TryGetValue(condition_parameters.Value, out _condition_value) == false)
            {
                Debug.LogError("Invalid CardCondition 'CONSTANT' attribute value : " + condition_parameters.Value);
                return false;
            }
        }

        // Both "=" and "==" mean equality. Any other operator logs and fails.
        switch(condition_parameters.Operator)
        {
            case "<":
                return (board_value < _condition_value);
            case "<=":
                return (board_value <= _condition_value);
            case "=":
            case "==":
                return (board_value == _condition_value);
            case ">=":
                return (board_value >= _condition_value);
            case ">":
                return (board_value > _condition_value);
        }

        Debug.LogError("Invalid CardCondition operator : " + condition_parameters.Operator);
        return false;
    }

    // Check if a slot index matches a table of rules
    private static bool CheckIfSlotMatchesRuleAttributeTable(int slot_index, List<CardConditionParameters> attribute_table, bool it_must_check_user_slots, bool it_is_in_target_mode)
    {
        if (it_is_in_target_mode)
        {
            // Target : search where it can be applied
            if (it_must_check_user_slots)
            {
                // Reads only the first parameter, so the table needs at least one entry here. If
                // that name is UserEmptySlot the user slot must be empty, otherwise it must hold a
                // minion. Locked slots always fail.
                if ((UserSlotDataTable[slot_index].ItIsLocked) || ((attribute_table[0].AttributeName != "UserEmptySlot") ? !UserSlotDataTable[slot_index].ItIsUsed : UserSlotDataTable[slot_index].ItIsUsed))
                {
                    return false;
                }
            }
            else if ((AISlotDataTable[slot_index].ItIsLocked) || (AISlotDataTable[slot_index].ItIsUsed == false))
            {
                return false;
            }
        }
        else
        {
            // Placement : search where it can be placed
            if (AISlotDataTable[slot_index].IsAvailable() == false)
            {
                return false;
            }
            // Placement for a user-checking rule needs an available AI slot facing a user slot
            // that is not available.
            if (it_must_check_user_slots)
            {
                // If I must check "user fields"
                if (UserSlotDataTable[slot_index].IsAvailable())
                {
                    return false;
                }
            }
        }

        foreach (CardConditionParameters _rule_parameters in attribute_table)
        {
            // UserEmptySlot is a marker handled above and has no value to compare.
            if (_rule_parameters.AttributeName == "UserEmptySlot")
            {
                continue;
            }

            // The name prefix picks which board to read at this index, regardless of
            // it_must_check_user_slots.
            if (_rule_parameters.AttributeName.StartsWith("User"))
            {
                if (CheckParametersWithValue(UserSlotDataTable[slot_index].GetSlotAttributeValue(_rule_parameters.AttributeName), _rule_parameters) == false)
                {
                    return false;
                }
            }
            else
            {
                if (CheckParametersWithValue(AISlotDataTable[slot_index].GetSlotAttributeValue(_rule_parameters.AttributeName), _rule_parameters) == false)
                {
                    return false;
                }
            }
        }

        // Reached when every parameter passed, or when the table held only markers or nothing at
        // all.
        return true;
    }

    //-----------------------------------------------------------------------------------------------------
    // Check if a slot index matches a minion condition
    //-----------------------------------------------------------------------------------------------------
    private static bool CheckIfSlotMatchesMinionConditionAttributeTable(int slot_index, List<CardConditionParameters> attribute_table)
    {
        // Every parameter must hold. An empty table matches every slot.
        foreach (CardConditionParameters _attribute_parameters in attribute_table)
        {
            if (_attribute_parameters.AttributeName.StartsWith("User"))
            {
                // An available slot on the named side fails before its values are compared.
                if (UserSlotDataTable[slot_index].IsAvailable())
                {
                    return false;
                }

                if (CheckParametersWithValue(UserSlotDataTable[slot_index].GetSlotAttributeValue(_attribute_parameters.AttributeName), _attribute_parameters) == false)
                {
                    return false;
                }
            }
            else
            {
                if (AISlotDataTable[slot_index].IsAvailable())
                {
                    return false;
                }

                if (CheckParametersWithValue(AISlotDataTable[slot_index].GetSlotAttributeValue(_attribute_parameters.AttributeName), _attribute_parameters) == false)
                {
                    return false;
                }
            }
        }

        return true;
    }

    //-----------------------------------------------------------------------------------------------------
    // Sort a list by attribute
    //-----------------------------------------------------------------------------------------------------
    void SortSlotByValue(List<BoardValuesSlotData> list_to_sort, string attribute_name, out List<BoardValuesSlotData> sorted_list)
    {
        // sorted_list is the same list object, so the caller's list is reordered in place,
        // ascending by the attribute's value.
        sorted_list = list_to_sort;
        sorted_list.Sort(delegate(BoardValuesSlotData a, BoardValuesSlotData b)
        {
            return a.GetSlotAttributeValue(attribute_name).CompareTo(b.GetSlotAttributeValue(attribute_name));
        });
    }

    /// <summary>
    /// With the option set, only neighbours that hold a minion are added, never the slot itself.
    /// Index bounds keep the first and last slot from reaching outside the list.
    /// </summary>
    private static void AddSlotOrAdjacentSlots(int slot_index, List<BoardValuesSlotData> list_to_use, bool it_must_select_adjacent_slot, List<int> current_index_table)
    {
        if (it_must_select_adjacent_slot)
        {
            // Example with five slots: slot 0 can add only slot 1, slot 4 only slot 3, and slot 2
            // can add both 1 and 3.
            if ((slot_index > 0) && (list_to_use[slot_index - 1].ItIsUsed))
            {
                current_index_table.Add(slot_index - 1);
            }
            if ((slot_index < (list_to_use.Count - 1)) && (list_to_use[slot_index + 1].ItIsUsed))
            {
                current_index_table.Add(slot_index + 1);
            }
        }
        else
        {
            current_index_table.Add(slot_index);
        }
    }
}
