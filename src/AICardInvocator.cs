using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the opponent's summon phase for its CardInvocationRoutine. BattleManager.PatternSelector
/// chooses a pattern of the battle's pattern deck, whose cards are then played one after another,
/// each taking the place of one of the "card_0" placeholders the opponent's hand holds: the card is
/// spawned from its asset, moved to the slot (placement rules) or target (target rules) and played
/// through the routine, which pays its mana and calls InvokeNextCard once it is done. A card that
/// finds no slot, target or mana is skipped.
/// </summary>
public class AICardInvocator
{
	private readonly CardInvocationRoutine InvocationRoutine;

	// Cards of the chosen patterns still to play
	private List<CardPatternDeck.PatternCard> CardToPlayTable = new List<CardPatternDeck.PatternCard>();

	// Patterns chosen this turn: each pattern is chosen once a turn
	private List<CardPatternDeck.Pattern> SelectedPatternTable = new List<CardPatternDeck.Pattern>();

	// Placeholder taken out of the hand for the card being played
	private Card PlaceholderCard;

	public AICardInvocator(CardInvocationRoutine invocation_routine)
	{
		InvocationRoutine = invocation_routine;

		CardConditionChecker.UpdateConstantValues();
	}

	public void UpdatePatternSelectorLocalManaValue()
	{
		BattleManager.Get.PatternSelector.LocalManaValue = BattleManager.OpponentInfos.CurrentMana;
	}

	public bool ComputeCardToPlayTable()
	{
		CardConditionChecker.UpdateValues();

		CardPatternDeck.Pattern pattern = BattleManager.Get.PatternSelector.SelectPattern(BattleManager.Get.BattleData.OpponentCardPatternDeck, SelectedPatternTable, Board.Get.GetHand(PLAYER_TYPE.AI).CardsInHand);
		if (pattern == null)
		{
			Debug.Log("AI pattern : none can be played.");
			return false;
		}

		SelectedPatternTable.Add(pattern);
		CardToPlayTable.AddRange(pattern.CardTable);
		return true;
	}

	public bool CanSelectAnotherPattern()
	{
		// A card played this turn may have given or cost mana: the budget is read again.
		UpdatePatternSelectorLocalManaValue();
		return BattleManager.Get.PatternSelector.LocalManaValue > 0 && Board.Get.GetHand(PLAYER_TYPE.AI).IsEmpty == false && BattleManager.Get.GameIsOver == false;
	}

	public void InvokeNextCard()
	{
		if (CardToPlayTable.Count == 0 || BattleManager.Get.GameIsOver)
		{
			CardToPlayTable.Clear();
			InvocationRoutine.SetCompleted();
			return;
		}

		CardPatternDeck.PatternCard pattern_card = CardToPlayTable[0];
		CardToPlayTable.RemoveAt(0);

		CardConditionChecker.UpdateValues();

		if (Board.Get.GetHand(PLAYER_TYPE.AI).IsEmpty || pattern_card.Data.ManaData.Data.ManaCost > BattleManager.OpponentInfos.CurrentMana)
		{
			Debug.Log(string.Format("AI skips {0} : no card in hand or not enough mana.", pattern_card.CardName));
			InvokeNextCard();
		}
		else if (pattern_card.Data is EquipmentCardData)
		{
			InvokeEquipmentCard(pattern_card);
		}
		else
		{
			InvokeBoardCard(pattern_card);
		}
	}

	private void InvokeBoardCard(CardPatternDeck.PatternCard pattern_card)
	{
		PLAYER_TYPE slot_player_type;
		int slot_index = CardConditionChecker.GetSlotToUseByAIFromRuleTable(pattern_card.PlacementRuleTable, false, out slot_player_type);
		// A minion only goes on the AI board, in the slot facing the one a rule found
		BoardCardSlot card_slot = Board.Get.GetBoardCards(PLAYER_TYPE.AI).GetSlotAtIndex(slot_index);

		if (card_slot == null || card_slot.IsFree == false || card_slot.IsLocked)
		{
			Debug.Log(string.Format("AI skips {0} : no free slot.", pattern_card.CardName));
			InvokeNextCard();
			return;
		}

		BoardCard board_card = SpawnCardFromHand(pattern_card.CardName) as BoardCard;
		EndCardSpawn(board_card, true);
		CardConditionChecker.CardUsage.AddCardUsage(pattern_card.CardName);

		InvocationRoutine.InvocationRoutineState = InvocationState.WaitAnimation;
		InvocationRoutine.TweenCardPosition(board_card, card_slot.transform.position, delegate
		{
			InvocationRoutine.OnCardSummonEventEnded(null, null);
			InvocationRoutine.InvokePickedBoardCard(board_card, card_slot);
			TryUseEffectOnTarget(board_card, pattern_card.TargetRuleTable);
		});
	}

	/// <summary>
	/// A manual effect of the summoned card gets its target from the target rules; the routine's
	/// next invocation waits for it (OnAIEffectFinished).
	/// </summary>
	private void TryUseEffectOnTarget(BoardCard board_card, List<PlacementRuleCondition> target_rule_table)
	{
		foreach (ICardEventBehaviour behaviour in board_card.EventBehaviours)
		{
			IMustTarget must_target = behaviour as IMustTarget;
			if (must_target != null && must_target.GetTargetMode() == CARD_TARGET_MODE.Manual && must_target.EffectCanBePlayed())
			{
				CardConditionChecker.UpdateValues();
				GameObject target_object = GetTargetObject(target_rule_table, false);

				if (target_object != null && must_target.IsTargetValid(target_object, true))
				{
					InvocationRoutine.cardNeedingTarget = board_card;
					InvocationRoutine.TargetCardObject = target_object;
					InvocationRoutine.TryUseEffectOnTargetAI();
				}
				else
				{
					Debug.Log(string.Format("AI effect of {0} : no valid target.", board_card.CardData.Name));
				}
				return;
			}
		}
	}

	private void InvokeEquipmentCard(CardPatternDeck.PatternCard pattern_card)
	{
		EquipmentCard equipment_card = SpawnCardFromHand(pattern_card.CardName) as EquipmentCard;
		GameObject target_object;

		// A spell (no board target) is dropped on the board, as the user does
		if (equipment_card.BehaviourTable.TrueForAll(behaviour => behaviour.GetTarget() == EquipmentCardTarget.Spell))
		{
			target_object = Board.Get.GetBoardCards(PLAYER_TYPE.AI).transform.Find("BoardCollider").gameObject;
		}
		else
		{
			target_object = GetTargetObject(pattern_card.TargetRuleTable, true);
		}

		string failure_reason = string.Empty;
		if (target_object == null || equipment_card.CanBeInvoked(ref failure_reason) == false || equipment_card.BehaviourTable.TrueForAll(behaviour => behaviour.CanBeExecutedOn(target_object)) == false)
		{
			Debug.Log(string.Format("AI skips {0} : no valid target.", pattern_card.CardName));
			EndCardSpawn(equipment_card, false);
			InvokeNextCard();
			return;
		}

		EndCardSpawn(equipment_card, true);
		CardConditionChecker.CardUsage.AddCardUsage(pattern_card.CardName);

		InvocationRoutine.InvocationRoutineState = InvocationState.WaitAnimation;
		InvocationRoutine.TweenCardPosition(equipment_card, target_object.transform.position, delegate
		{
			InvocationRoutine.OnCardSummonEventEnded(null, null);
			InvocationRoutine.TryUseEquipmentCard(equipment_card, target_object);
		});
	}

	/// <summary>
	/// The object a target rule table points at: a hero, an empty slot, or a minion (for equipment
	/// its board mesh, which the user's pointer hits; for a summoned card's effect the card itself,
	/// which TryUseEffectOnTargetAI looks for).
	/// </summary>
	private GameObject GetTargetObject(List<PlacementRuleCondition> target_rule_table, bool it_is_for_equipment)
	{
		PLAYER_TYPE target_player_type;
		int slot_index = CardConditionChecker.GetSlotToUseByAIFromRuleTable(target_rule_table, true, out target_player_type);
		BoardCards board_cards = Board.Get.GetBoardCards(target_player_type);

		if (slot_index == CardConditionChecker.HeroSimulatedSlotIndex)
		{
			return board_cards.HeroPickingComponentLink.gameObject;
		}

		BoardCardSlot card_slot = board_cards.GetSlotAtIndex(slot_index);
		if (card_slot == null)
		{
			return null;
		}
		if (card_slot.IsFree)
		{
			return card_slot.gameObject;
		}
		return it_is_for_equipment ? card_slot.AttachedCard.ActiveCardMesh.gameObject : card_slot.AttachedCard.gameObject;
	}

	/// <summary>
	/// The pattern card is spawned from its asset where a placeholder of the hand is; the
	/// placeholder leaves the hand list first, so that a full hand has room for it.
	/// </summary>
	private Card SpawnCardFromHand(string card_name)
	{
		Hand hand = Board.Get.GetHand(PLAYER_TYPE.AI);

		PlaceholderCard = hand.GetCardAtPosition(0);
		hand.RemoveCard(PlaceholderCard);

		Card card = Board.Get.GetDeck(PLAYER_TYPE.AI).SpawnSpecificCard(card_name);
		card.transform.SetPositionAndRotation(PlaceholderCard.transform.position, PlaceholderCard.transform.rotation);
		return card;
	}

	// A card played takes the placeholder's place for good; one not played goes and the
	// placeholder comes back.
	private void EndCardSpawn(Card card, bool it_is_played)
	{
		Hand hand = Board.Get.GetHand(PLAYER_TYPE.AI);

		if (it_is_played)
		{
			hand.HandSpline.RemoveCard(PlaceholderCard);
			Object.Destroy(PlaceholderCard.gameObject);
		}
		else
		{
			hand.AddCard(PlaceholderCard);
			Object.Destroy(card.gameObject);
		}
		PlaceholderCard = null;
	}
}
