/*
 * Runs one attack as a sequential routine. With both cards the player's card and the opponent's
 * card attack each other; with only the player's card it hits the opponent's hero; with only the
 * opponent's card it hits the player; with neither, nothing runs.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class CardOnCardAttackRoutine : SequentialRoutine
{
    #region Members

    private BoardCard PlayerCard;

    private BoardCard OpponentCard;

    #endregion Members

    #region Public Methods

    public CardOnCardAttackRoutine(BoardCard player_card, BoardCard opponent_card)
        : base()
    {
        PlayerCard = player_card;
        OpponentCard = opponent_card;
        // The base routine steps through this enumerator, so the attack starts only when the
        // routine runs.
        Enumerator = Routine();
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Forwards each routine produced by the attack so they run one after another.
    /// </summary>
    private IEnumerator<Routine> Routine()
    {
        if (PlayerCard != null)
        {
            if (OpponentCard != null)
            {
                foreach (Routine routine in PlayerCard.Attack.MutualAttackCard(OpponentCard))
                {
                    yield return routine;
                }
            }
            else
            {
                foreach (Routine routine in PlayerCard.Attack.AttackPlayerOnly(BattleManager.OpponentInfos))
                {
                    yield return routine;
                }
            }
        }
        else if (OpponentCard != null)
        {
            foreach (Routine routine in OpponentCard.Attack.AttackPlayerOnly(BattleManager.PlayerInfos))
            {
                yield return routine;
            }
        }
        yield break;
    }

    #endregion Private Methods
}
