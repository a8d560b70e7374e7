using System.Collections.Generic;
using SynoNix;
using UnityEngine;

/// <summary>
/// A card behaviour that acts on a chosen target: a board card, a slot or a hero.
/// </summary>
public interface IMustTarget
{
	CARD_TARGET_MODE GetTargetMode();
	CARD_TARGET_BOARD_SIDE GetTargetBoardSide();
	CARD_TARGET_KIND GetTargetKind();
	bool EffectCanBePlayed();
	bool HasTarget(GameObject potential_target);
	// Without include_children_card only the object itself is checked (the card mesh collider hit).
	bool IsTargetValid(GameObject target, bool include_children_card = false);
	IEnumerable<Routine> ApplyOnTarget(BoardCard target, BoardCardSlot target_slot);
	IEnumerable<Routine> ApplyOnHero(PLAYER_TYPE hero_player_type);
}
