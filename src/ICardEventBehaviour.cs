using System.Collections.Generic;
using SynoNix;
using UnityEngine;

/// <summary>
/// A card behaviour run by a board event; equipment cards also run or copy it onto a target.
/// </summary>
public interface ICardEventBehaviour : ICardDescriptor, IClonable<ICardEventBehaviour>
{
	bool NeedsBoardCardTarget { get; }

	CardEventBehaviourType GetEvent();
	CARD_TARGET_BOARD_SIDE GetTargetBoardSide();
	CARD_TARGET_KIND GetTargetKind();
	bool CanBeExecutedOn(GameObject target);
	void Initialize(Card parent_card, BoardCardSlot linked_board_slot);
	void SetupHeroPlayerType(PLAYER_TYPE hero_player_type);
	void FillDescriptionHintTable(List<HintType> hint_table);
	IEnumerable<Routine> Execute(CardEventInstigatorType instigator_type, CardEventBehaviourType game_event, Card instigator_card);
}
