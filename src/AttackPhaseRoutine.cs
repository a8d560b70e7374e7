/*
 * Runs the attack phase as a chain of child routines. The HUD attack button goes to its wait state
 * and the phase becomes Attack. Then the user and AI cards at the same board index fight, slot by
 * slot, up to the maximum board card count.
 */
using System.Collections.Generic;
using UnityEngine;
using SynoNix;

public class AttackPhaseRoutine : SequentialRoutine
{
	public AttackPhaseRoutine()
	{
		Enumerator = Routine();
	}

	IEnumerator<Routine> Routine()
	{
		HUDAttackButton.Get.GoToWaitState("Wait");

		BattleManager.Get.CurrentPhase = BattlePhase.Attack;

		BoardCards player_board_cards = Board.Get.GetBoardCards(PLAYER_TYPE.User);
		BoardCards opponent_board_cards = Board.Get.GetBoardCards(PLAYER_TYPE.AI);

		for (int card_index = 0; card_index < BattleManager.Get.BattleData.BattleOptions.MaxCardsOnBoard; ++card_index)
		{
			BoardCard player_card = player_board_cards.GetCardAtIndex(card_index);
			BoardCard opponent_card = opponent_board_cards.GetCardAtIndex(card_index);
			yield return new CardOnCardAttackRoutine(player_card, opponent_card);

			// Leaving here once the game is over also skips the battle-phase-end event below.
			if (BattleManager.Get.GameIsOver)
			{
				yield break;
			}
		}

		yield return new PropagateEventRoutine(CardEventBehaviourType.BattlePhaseEnd, null, false);
	}
}
