/*
 * Checks whether a board card may attack: it may when it has no handicap, or when its handicap
 * allows attacking. It then loops once, or twice with Windfury, and stops early when the card is
 * dead or the game is over.
 */
using System.Collections.Generic;
using SynoNix;

public class CardAttackRoutine : SequentialRoutine
{
	private BoardCard boardCard;

	public CardAttackRoutine(BoardCard board_card)
	{
		boardCard = board_card;
		Enumerator = Routine();
	}

	IEnumerator<Routine> Routine()
	{
		if (boardCard.Handicap == null || boardCard.Handicap.CanAttack)
		{
			int attacks_count = boardCard.Attack.CurrentBehaviorData.Windfury ? 2 : 1;
			for (int attack_index = 0; attack_index < attacks_count; ++attack_index)
			{
				if (boardCard.Life.IsDead)
				{
					break;
				}

				if (BattleManager.Get.GameIsOver)
				{
					break;
				}
			}
		}

		yield break;
	}
}
