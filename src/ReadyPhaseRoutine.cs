/*
 * Gives one side a chance to invoke a card. When its deck has nothing invokable, the sequence is
 * empty and the routine ends without waiting.
 */
using System.Collections.Generic;
using SynoNix;

public class ReadyPhaseRoutine : SequentialRoutine
{
    private readonly PLAYER_TYPE playerType;

    public ReadyPhaseRoutine(PLAYER_TYPE player_type)
    {
        playerType = player_type;

        Enumerator = Routine();
    }

    private IEnumerator<Routine> Routine()
    {
        if (Board.Get.GetDeck(playerType).HasInvokableCard())
        {
            yield return new CardInvocationRoutine(playerType);
        }
    }

    public override string ToString()
    {
        return base.ToString() + " : " + playerType.ToString();
    }
}
