using System.Collections.Generic;
using SynoNix;

/// <summary>
/// One full turn: update player infos, turn start, draw, optional invocation, the attack phase the
/// user asks for, then turn end.
/// </summary>
public class PlayerTurnRoutine : SequentialRoutine
{
    private readonly PLAYER_TYPE playerType;

    public PlayerTurnRoutine(PLAYER_TYPE player_type)
    {
        // Turn ownership is set when the routine is built, not when it starts running.
        BattleManager.TurnPlayerType = player_type;
        playerType = player_type;

        Enumerator = Routine();
    }

    public override string ToString()
    {
        return base.ToString() + " : " + playerType.ToString();
    }

    private IEnumerator<Routine> Routine()
    {
        // Resets the deck's per-turn invocation count and makes this player the owner of events
        // sent without an instigator, like the turn events.
        Board.Get.BeginTurn(playerType);

        foreach (Routine increment_and_refill_routine in BattleManager.Get.GetPlayerInfos(playerType).IncrementAndRegenMana())
        {
            yield return increment_and_refill_routine;
        }

        // Sent after the refill, so that mana gained at the start of the turn is kept.
        yield return new PropagateEventRoutine(CardEventBehaviourType.BeginPlayerTurn, null, false);

        // Updating player infos can end the game; nothing else runs after that.
        if (BattleManager.Get.GameIsOver)
        {
            yield break;
        }

        foreach (Routine draw_card_routine in DrawCardsForDeck(Board.Get.GetDeck(playerType)))
        {
            yield return draw_card_routine;
        }

        // The user's summon phase ends with the attack button, which starts the attack phase; with
        // nothing to invoke the user only has the button.
        bool attack_is_asked = false;
        if (playerType == PLAYER_TYPE.User)
        {
            HUDAttackButton.Get.GoToReadyState("Attack");
        }
        if (Board.Get.GetDeck(playerType).HasInvokableCard())
        {
            BattleManager.Get.CurrentPhase = BattlePhase.PlayerSummon;
            CardInvocationRoutine invocation_routine = new CardInvocationRoutine(playerType);
            yield return invocation_routine;
            attack_is_asked = invocation_routine.HasClickedOnAttackButton;
        }
        else if (playerType == PLAYER_TYPE.User)
        {
            yield return new WaitClickOnAttackButton();
            attack_is_asked = true;
        }

        if (attack_is_asked)
        {
            yield return new AttackPhaseRoutine();
        }

        yield return new PropagateEventRoutine(CardEventBehaviourType.EndPlayerTurn, null, false);
    }

    /// <summary>
    /// Draws either until the hand is full or exactly DrawCardCount cards, whichever the hand
    /// options select, and never past an empty deck.
    /// </summary>
    private IEnumerable<Routine> DrawCardsForDeck(Deck deck)
    {
        int drawn_card_count = 0;

        while (deck.CardCount > 0)
        {
            if (deck.Hand.IsFull)
            {
                // Shows the full-hand message only when the hand is already full before a draw.
                HUDManager.Get.DisplayErrorMessage("UCG.Error_Draw_HandIsFull");
                break;
            }

            // A DrawCardCount of zero or less disables drawing even in fill-the-hand mode.
            if (deck.Hand.Options.DrawCardCount <= 0)
            {
                break;
            }

            HUDAttackButton.Get.GoToWaitState("Draw");
            yield return new DrawCardRoutine(deck, false);

            drawn_card_count++;

            if (deck.Hand.Options.DrawCardsUntilHandIsFull)
            {
                if (deck.Hand.IsFull)
                {
                    break;
                }
            }
            else
            {
                if (drawn_card_count == deck.Hand.Options.DrawCardCount)
                {
                    break;
                }
            }
        }
    }
}
