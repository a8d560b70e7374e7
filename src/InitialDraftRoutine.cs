/*
 * Runs the opening draw. The user draws its configured initial count and then the AI draws its
 * own, with a short pause after each draw. After that, mana is incremented and refilled for both
 * sides, player first.
 */
using System.Collections.Generic;
using SynoNix;

public class InitialDraftRoutine : SequentialRoutine
{
    public InitialDraftRoutine()
    {
        Enumerator = Routine();
    }

    private IEnumerator<Routine> Routine()
    {
        HUDAttackButton.Get.GoToWaitState("Draft");

        foreach (Routine draw_card_routine in DrawCardsFromDeck(Singleton<OptionsManager>.Instance.CurrentOptions.HandOptions.InitialDraftCardCount, Board.Get.GetDeck(PLAYER_TYPE.User)))
        {
            yield return draw_card_routine;
        }

        foreach (Routine draw_card_routine in DrawCardsFromDeck(Singleton<OptionsManager>.Instance.CurrentOptions.OpponentHandOptions.InitialDraftCardCount, Board.Get.GetDeck(PLAYER_TYPE.AI)))
        {
            yield return draw_card_routine;
        }

        foreach (Routine increment_and_refill_routine in BattleManager.PlayerInfos.IncrementAndRegenMana())
        {
            yield return increment_and_refill_routine;
        }

        foreach (Routine increment_and_refill_routine in BattleManager.OpponentInfos.IncrementAndRegenMana())
        {
            yield return increment_and_refill_routine;
        }

        if (Singleton<CheatManager>.Instance.FastDraft)
        {
            yield return new WaitRoutine(0.1f);
        }
    }

    /// <summary>
    /// Yields one draw and one 0.2 s wait per card, so a count of 3 gives six routines, and zero or
    /// a negative count gives none. Each draw is marked as initial, so it completes on its timer.
    /// </summary>
    private IEnumerable<Routine> DrawCardsFromDeck(int card_count, Deck deck)
    {
        for (int i = 0; i < card_count; ++i)
        {
            yield return new DrawCardRoutine(deck, true);
            yield return new WaitRoutine(0.2f);
        }
    }
}
