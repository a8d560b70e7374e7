/*
 * Runs the opening placement, where both sides put cards on the board one invocation at a time. It
 * puts the attack button in its wait state, then yields pairs of invocation routines, one round
 * per board slot up to five. The side that moves first swaps every round. When all rounds are
 * done, both boards' slots are unlocked.
 */
using System.Collections.Generic;
using SynoNix;

public class InitialCardPlacementRoutine : SequentialRoutine
{
    public InitialCardPlacementRoutine()
    {
        Enumerator = Routine();
    }

    private IEnumerator<Routine> Routine()
    {
        HUDAttackButton.Get.GoToWaitState("Placement");

        yield return new CardInvocationRoutine(PLAYER_TYPE.User);
        yield return new CardInvocationRoutine(PLAYER_TYPE.AI);

        // Each nested check adds one more round. For example, MaxCardsOnBoard 3 gives User, AI,
        // AI, User, User, AI, which is six invocations. Values above 5 still stop after five
        // rounds.
        if (Singleton<OptionsManager>.Instance.CurrentOptions.MaxCardsOnBoard > 1)
        {
            yield return new CardInvocationRoutine(PLAYER_TYPE.AI);
            yield return new CardInvocationRoutine(PLAYER_TYPE.User);

            if (Singleton<OptionsManager>.Instance.CurrentOptions.MaxCardsOnBoard > 2)
            {
                yield return new CardInvocationRoutine(PLAYER_TYPE.User);
                yield return new CardInvocationRoutine(PLAYER_TYPE.AI);

                if (Singleton<OptionsManager>.Instance.CurrentOptions.MaxCardsOnBoard > 3)
                {
                    yield return new CardInvocationRoutine(PLAYER_TYPE.AI);
                    yield return new CardInvocationRoutine(PLAYER_TYPE.User);

                    if (Singleton<OptionsManager>.Instance.CurrentOptions.MaxCardsOnBoard > 4)
                    {
                        yield return new CardInvocationRoutine(PLAYER_TYPE.User);
                        yield return new CardInvocationRoutine(PLAYER_TYPE.AI);
                    }
                }
            }
        }

        // Unlocking happens only after every placement round has run.
        Board.Get.GetBoardCards(PLAYER_TYPE.User).UnlockCardSlots();
        Board.Get.GetBoardCards(PLAYER_TYPE.AI).UnlockCardSlots();
    }

    public override string ToString()
    {
        return nameof(InitialCardPlacementRoutine);
    }
}
