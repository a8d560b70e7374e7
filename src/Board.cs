/*
 * Singleton root of the battle board, holding the user's and the AI's playgrounds plus a shared
 * location card slot, all found under this transform in Awake. Callers reach each side's deck,
 * hand and board cards through GetPlayerBoard, which sends any non-User type to the opponent.
 * PropagateEvent yields card routines in a fixed order: the instigator itself, the location slot,
 * the owner's board cards, then the opposing board cards. It also runs in edit mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SynoNix;
using UnityEngine;

[ExecuteInEditMode]
public class Board : MonoBehaviour
{
	#region Non serialized data

	public static Board Get { get; private set; }
	public BoardLocationCardSlot LocationCardSlot { get; private set; }
	public PLAYER_TYPE PlayerTurn { get; private set; }

	public BoardPlayground PlayerBoardPlayground { get; private set; }
	public BoardPlayground OpponentBoardPlayground { get; private set; }

	#endregion

	#region Serialized data

	#region DEBUG

	public int TotalOnBoardMinionCount;

	#endregion

	#endregion

	#region Control Points methods

	void Awake()
	{
		Get = this;

		// Needs children named exactly Player and Opponent with BoardPlayground components;
		// otherwise Find returns null and the GetComponent call throws.
		PlayerBoardPlayground = this.transform.Find("Player").GetComponent<BoardPlayground>();
		OpponentBoardPlayground = this.transform.Find("Opponent").GetComponent<BoardPlayground>();

		LocationCardSlot = this.GetComponentInChildren<BoardLocationCardSlot>();
	}

	#endregion

	#region General interface

	public void Initialize(BattleData battle_data, PlayerLevelData player_level_data, PlayerLevelData opponent_level_data)
	{
		PlayerBoardPlayground.Initialize(PLAYER_TYPE.User, battle_data, player_level_data);
		OpponentBoardPlayground.Initialize(PLAYER_TYPE.AI, battle_data, opponent_level_data);
	}
    /// <summary>
    /// Adds value to a signed number string, e.g. ("+3", 2, true) gives "+5"; the sign is forced by
    /// is_positive, so ("-3", 5, false) gives "-8". Throws if what remains after removing the sign
    /// is not an integer.
    /// </summary>
    public string AddToString(string string_value, int value, bool is_positive)
    {
        string number_text = string_value; 
        if (is_positive)
        {
            number_text = number_text.Replace("+", string.Empty);
        }
        else
        {
            number_text = number_text.Replace("-", string.Empty);
        }
        int number = System.Int32.Parse(number_text);
        number += value;
        if (is_positive)
        {
            number_text = "+" + number.ToString();
        }
        else
        {
            number_text = "-" + number.ToString();
        }
        return number_text;
    }
	public void BeginTurn(PLAYER_TYPE player_type)
	{
		// Condition values are refreshed only at the start of the user's turn.
		if (player_type == PLAYER_TYPE.User)
		{
			CardConditionChecker.UpdateValues();
		}
		GetDeck(player_type).BeginTurn();
		// PlayerTurn is set after the deck's BeginTurn runs, so during that call it still holds
		// the previous turn's player.
		PlayerTurn = player_type;
	}

	public void AttachLocationCard(EquipmentCard equipment_card)
	{
		LocationCardSlot.AttachCard(equipment_card);
	}


	public IEnumerable<Routine> PropagateEvent(CardEventBehaviourType event_type, Card instigator_card, bool propagate_to_instigator)
	{
		// The instigator receives the event as the owning card only when asked to and when there
		// is one.
		if (propagate_to_instigator && instigator_card != null)
		{
			foreach (Routine routine in instigator_card.PropagateEvent(CardEventInstigatorType.OwningCard, event_type, instigator_card))
			{
				yield return routine;
			}
		}

		foreach (Routine routine in LocationCardSlot.PropagateEvent(event_type, instigator_card))
		{
			yield return routine;
		}


		// With no instigator, the player whose turn it is counts as the owner.
		PLAYER_TYPE player_type = instigator_card != null ? instigator_card.Owner : PlayerTurn;
		foreach (Routine routine in GetBoardCards(player_type).PropagateEvent(CardEventInstigatorType.OwningPlayerAnyCards, event_type, instigator_card))
		{
			yield return routine;
		}
		foreach (Routine routine in GetOtherBoardCards(player_type).PropagateEvent(CardEventInstigatorType.OpponentAnyCards, event_type, instigator_card))
		{
			yield return routine;
		}
	}

	public Deck GetDeck(PLAYER_TYPE player_type)
	{
		return GetPlayerBoard(player_type).Deck;
	}

	public Deck GetOtherDeck(PLAYER_TYPE player_type)
	{
		return GetPlayerBoard(player_type.GetOtherType()).Deck;
	}

	public Hand GetHand(PLAYER_TYPE player_type)
	{
		return GetPlayerBoard(player_type).Deck.Hand;
	}

	public Hand GetOtherHand(PLAYER_TYPE player_type)
	{
		return GetHand(player_type.GetOtherType());
	}

	public BoardCards GetBoardCards(PLAYER_TYPE player_type)
	{
		return GetPlayerBoard(player_type).BoardCards;
	}

	public BoardCards GetOtherBoardCards(PLAYER_TYPE player_type)
	{
		return GetBoardCards(player_type.GetOtherType());
	}

	public BoardPlayground GetPlayerBoard(PLAYER_TYPE player_type)
	{
		switch (player_type)
		{
			case PLAYER_TYPE.User:
				return PlayerBoardPlayground;
			case PLAYER_TYPE.AI:
			default:
				return OpponentBoardPlayground;
		}
	}

	public BoardPlayground GetOtherPlayerBoard(PLAYER_TYPE player_type)
	{
		return GetPlayerBoard(player_type.GetOtherType());
	}

	/// <summary>
	/// Playable highlights are managed only for the user's hand.
	/// </summary>
	public void UpdatePlayableEffects()
	{
		GetHand(PLAYER_TYPE.User).UpdatePlayableEffects();
	}

	public void DisablePlayableEffects()
	{
		GetHand(PLAYER_TYPE.User).DisablePlayableEffects();
	}

	#endregion
}
