/*
 * Plays one side's attack phase. The camera zooms to battle size, and each card on that side's
 * board then runs, in turn, its start highlight, the before-attack event, its attack, the
 * after-attack event and its end highlight. Finally the camera returns to normal size.
 */
using System.Collections.Generic;
using SynoNix;

public class PlayerAttackTurnRoutine : SequentialRoutine
{
    private PLAYER_TYPE playerType;

    public PlayerAttackTurnRoutine(PLAYER_TYPE player_type)
    {
        playerType = player_type;
        Enumerator = Routine();
    }

    private IEnumerator<Routine> Routine()
    {
        BoardCards board_cards = Board.Get.GetBoardCards(playerType);

        yield return new CameraSizeTransitionRoutine(Singleton<OptionsManager>.Instance.CameraOptions.BattleOrthographicSize, Singleton<OptionsManager>.Instance.CameraOptions.TransitionDuration);

        foreach (BoardCard card in board_cards.Cards)
        {
            if (card.HighlightStartEffect != null)
            {
                foreach (Routine routine in CardEffect.InstantiateAndRunEffect(card.HighlightStartEffect, card))
                {
                    yield return routine;
                }
            }

            yield return new PropagateEventRoutine(CardEventBehaviourType.BeforeMinionAttack, card, true);
            yield return new CardAttackRoutine(card);

            // Game over skips the remaining attacks and this card's after-attack event, but
            // breaking out of the loop still lets the camera transition back.
            if (BattleManager.Get.GameIsOver)
            {
                break;
            }

            yield return new PropagateEventRoutine(CardEventBehaviourType.AfterMinionAttack, card, true);

            // A card that died during its own attack skips its end highlight.
            if (card.HighlightEndEffect != null && !card.Life.IsDead)
            {
                foreach (Routine routine in CardEffect.InstantiateAndRunEffect(card.HighlightEndEffect, card))
                {
                    yield return routine;
                }
            }
        }

        yield return new CameraSizeTransitionRoutine(Singleton<OptionsManager>.Instance.CameraOptions.NormalOrthographicSize, Singleton<OptionsManager>.Instance.CameraOptions.TransitionDuration);
    }
}
