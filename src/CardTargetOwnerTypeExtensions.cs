using UnityEngine;
using System.Linq;

// Tells targeting what is a valid target / default target
// e.g: A 'Spell' card can't target the user, who can't target the AI.

public static class CardTargetOwnerTypeExtensions
{
    /// <summary>
    /// Owner means both players are the same and All accepts every pair. Every other side value
    /// means they must differ.
    /// </summary>
    public static bool ValidateOwner(this CARD_TARGET_BOARD_SIDE target_owner_type, PLAYER_TYPE first_player_type, PLAYER_TYPE second_player_type)
    {
        if (target_owner_type == CARD_TARGET_BOARD_SIDE.All)
            return true;

        if (target_owner_type == CARD_TARGET_BOARD_SIDE.Owner)
            return (first_player_type == second_player_type);

        return (first_player_type != second_player_type);
    }

    /// <summary>
    /// All matches every side, and otherwise the sides must be equal.
    /// </summary>
    public static bool ValidateSide(this CARD_TARGET_BOARD_SIDE current_side, CARD_TARGET_BOARD_SIDE side_to_check)
    {
        // Special case : Every "Not Me" selector can choose a card on his side
        if (current_side == CARD_TARGET_BOARD_SIDE.All || current_side == side_to_check)
            return true;

        return false;
    }
}
