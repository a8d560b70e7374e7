/*
 * Builds one player's row of board slots and answers index, occupancy and health queries over
 * them. Initialize sets the owner, creates MaxCardsOnBoard slots from the template under
 * SlotHolder and spreads them evenly. No card list is stored: each query re-reads the slots
 * through lazy LINQ, so results follow the board as it changes. Collision toggling and event
 * propagation fan out from here to every slot and attached card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using SynoNix;

/// <summary>
/// Index based access to cards on a board.
/// </summary>
public class BoardCards : MonoBehaviour
{
	private List<BoardCardSlot>	slotTable			= new List<BoardCardSlot>();
	private PLAYER_TYPE			owner				= PLAYER_TYPE.Nobody;
	public float				OpponentZOffset		= -0.54f;
	private BoxCollider			boardCollider;

	public BoardHeroPickingInfos HeroPickingComponentLink;
	public BoardCardSlot BoardCardSlotTemplate;

	/// <summary>
	/// The setter pushes the owner only to slots that already exist; slots created later keep their
	/// own value.
	/// </summary>
	public PLAYER_TYPE Owner
	{
		set
		{
			owner	= value;
			foreach( BoardCardSlot slot in this.slotTable )
			{
				slot.Owner = this.owner;
			}
		}

		get
		{
			return owner;
		}
	}

	public Transform	SlotHolder		{ get; private set; }

	public bool			HasFreeSlot		{ get { return this.NextFreeSlot != null; } }
	/// <summary>
	/// Returns the first slot in the Hovered state, which may be an occupied slot despite the
	/// property name.
	/// </summary>
	public BoardCardSlot HoveredFreeSlot { get { return this.slotTable.FirstOrDefault(
		delegate( BoardCardSlot slot )
		{
			return slot.IsHoveredChildActive == true;
		}
	); } }
	public BoardCardSlot NextFreeSlot	 { get { return this.FreeSlots.FirstOrDefault(); } }

	/// <summary>
	/// Cards come in slot-index order and are rebuilt each time the sequence is enumerated.
	/// </summary>
	public IEnumerable<BoardCard> Cards { get { return this.Slots.Where( slot => slot.IsFree == false ).Select( slot => slot.AttachedCard ); } }
	public IEnumerable<BoardCard> DamagedCards { get { return this.Cards.Where( card => card.Life.IsDamaged ); } }

	
	public IEnumerable<BoardCardSlot> Slots			{ get { return this.slotTable; }}
	public IEnumerable<BoardCardSlot> FreeSlots		{ get { return this.slotTable.Where( slot => slot.IsFree == true ); }}
	public IEnumerable<BoardCardSlot> LockedSlots	{ get { return this.slotTable.Where( slot => slot.IsLocked == true ); } }
	/// <summary>
	/// A slot counts here only if it is both unlocked and free.
	/// </summary>
	public IEnumerable<BoardCardSlot> UnlockedSlots { get { return this.slotTable.Where( delegate( BoardCardSlot slot ) { return slot.IsLocked == false && slot.IsFree; } ); } }

	public BoardCardSlot FirstUnlockedSlot { get { return this.UnlockedSlots.FirstOrDefault(); } }

	public int CardCount
	{
		get
		{
			return this.Cards.Count();
		}
	}

	public bool IsEmpty
	{
		get
		{
			return this.CardCount == 0;
		}
	}

	public BoardCard CardWithMostHealth
	{
		get
		{
			BoardCard	result			= null;
			// The search starts at 0 and replaces only on a strictly greater value, so ties keep
			// the earliest slot and cards at 0 health or below are never chosen; healths 3, 5, 5
			// return the card in the second slot.
			int			highest_health	= 0;

			foreach( BoardCard card in this.Cards )
			{
				if( card.Life.CurrentHealth > highest_health )
				{
					highest_health	= card.Life.CurrentHealth;
					result			= card;
				}
			}

			return result;
		}
	}

	public BoardCard CardWithLeastHealth
	{
		get
		{
			BoardCard	result			= null;
			// Ties keep the earliest card; an empty board returns null.
			int			lowest_health	= 100000000;

			foreach( BoardCard card in this.Cards )
			{
				if( card.Life.CurrentHealth < lowest_health )
				{
					lowest_health	= card.Life.CurrentHealth;
					result			= card;
				}
			}

			return result;
		}
	}

	public BoardCard RandomCard
	{
		get
		{
			List<BoardCard>	card_list	= this.Cards.ToList();

			if( card_list.Count == 0 )
			{
				return null;
			}

			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Count-1.
			return card_list[ UnityEngine.Random.Range( 0, card_list.Count ) ];
		}
	}

	public BoardCard RandomDamagedCard
	{
		get
		{
			List<BoardCard>	card_list	= this.DamagedCards.ToList();

			if( card_list.Count == 0 )
			{
				return null;
			}

			return card_list[ UnityEngine.Random.Range( 0, card_list.Count ) ];
		}
	}


	void Awake()
	{
		SlotHolder	= transform.Find( "SlotHolder" );
		if( SlotHolder == null )
		{
			// Awake requires SlotHolder and BoardCollider children; a missing SlotHolder throws
			// here and a missing BoardCollider throws below.
			throw new InvalidOperationException( "BoardCards must have a SlotHolder child" );
		}

		// this is the only quick way I found to handle reversed boards from swapped cards on the opponent's side - the correct fix would imply updating the inputs on the player's board
		if( transform.parent.name == "Opponent" )
		{
			this.SlotHolder.transform.Rotate( Vector3.up, 180f );
		}

		boardCollider = transform.Find("BoardCollider").GetComponent<BoxCollider>();
	}

	public void Initialize( PLAYER_TYPE player_type )		//intialize
	{
		Owner	= player_type;
		// Slots must exist before they can be positioned, and the AI branch below needs them too.
		InstantiateSlots();
		UpdateSlotsPosition();

		if( Owner == PLAYER_TYPE.AI )
		{
			transform.SetLocalZ( OpponentZOffset );

			foreach( BoardCardSlot slot in this.slotTable )
			{
				// Each AI slot's own Initialize sets its owner and turns it to face the other way.
				slot.Initialize( player_type );
			}
		}
	}

	public void ToggleCardSlotsCollision( bool empty_slots_are_enabled, bool minions_are_enabled, bool hero_is_enabled, bool board_collider_is_enabled = false )
	{
		foreach( BoardCardSlot slot in this.slotTable )
		{
			// Free slots follow the first flag and occupied slots the second, and locked slots
			// stay hidden whatever the flag; the board collider is off unless asked for.
			if( slot.IsFree == true )
			{
				slot.ToggleCollision( empty_slots_are_enabled );
			}
			else
			{
				slot.ToggleCollision( minions_are_enabled );
			}
		}

		this.HeroPickingComponentLink.ToggleCollision( hero_is_enabled );
		boardCollider.enabled = board_collider_is_enabled;
	}

	public void UnlockCardSlots()
	{
		foreach( BoardCardSlot slot in slotTable )
		{
			slot.IsLocked = false;
		}
	}

	public BoardCard GetCardAtIndex( int slot_index )
	{
		// Returns null both for an index out of range and for an empty slot.
		if( slot_index < 0 || slot_index > slotTable.Count - 1 )
		{
			return null;
		}

		return slotTable[ slot_index ].AttachedCard;
	}

	public BoardCardSlot GetSlotAtIndex( int slot_index )
	{
		if( slot_index < 0 || slot_index >= this.slotTable.Count )
		{
			return null;
		}

		return this.slotTable[ slot_index ];
	}

	/// <summary>
	/// With a card, this yields the other cards whose slot index is within neighbour_distance of
	/// it; for example, a card at index 2 with distance 1 yields the cards at 1 and 3. With only
	/// slot_index, a card in that slot is yielded too. With neither, it yields nothing. Since this
	/// is an iterator, the location check throws only when enumeration begins.
	/// </summary>
	public IEnumerable<BoardCard> GetNeighbourCards( BoardCard card, int neighbour_distance = 1, int slot_index = -1 )
	{
		if( card != null )
		{
			if( card.Location != CARD_LOCATION.Board )
			{
				throw new InvalidOperationException( "GetNeighbourCards must be called for a card on the board." );
			}

			int	board_card_index = card.BoardCardIndex;

			// The distance is capped at the slot count minus one, which already covers the whole
			// row.
			neighbour_distance = Mathf.Min( neighbour_distance, this.slotTable.Count - 1 );

			foreach( BoardCard neighbour_card in this.Cards )
			{
				if( neighbour_card == card )
				{
					continue;
				}

				int	neighbour_card_index = neighbour_card.BoardCardIndex;

				if( Mathf.Abs( neighbour_card_index - board_card_index ) > neighbour_distance )
				{
					continue;
				}

				yield return neighbour_card;
			}
		}	
		else if( slot_index != -1 )
		{
			neighbour_distance = Mathf.Min( neighbour_distance, this.slotTable.Count - 1 );

			foreach( BoardCard neighbour_card in this.Cards )
			{
				int	neighbour_card_index = neighbour_card.BoardCardIndex;

				if( Mathf.Abs( neighbour_card_index - slot_index ) > neighbour_distance )
				{
					continue;
				}

				yield return neighbour_card;
			}
		}
	}

	public IEnumerable<Routine> PropagateEvent( CardEventInstigatorType instigator, CardEventBehaviourType event_type, Card instigator_card )
	{
		// Slot executors all run before any card does, and both passes skip the instigator.
		foreach( BoardCardSlot card_slot in this.Slots )
		{
			if( card_slot == instigator_card )
			{
				continue;
			}

			foreach( Routine routine in card_slot.PropagateEvent( instigator, event_type, instigator_card ) )
			{
				yield return routine;
			}
		}

		foreach( BoardCard card in this.Cards )
		{
			if( card == instigator_card )
			{
				continue;
			}

			foreach( Routine routine in card.PropagateEvent( instigator, event_type, instigator_card ) )
			{
				yield return routine;
			}
		}
	}

	public void RefreshCardAttributes()
	{
		foreach( BoardCard card in this.Cards )
		{
			card.RefreshAttributes();
		}
	}

	void InstantiateSlots()
	{
		BattleOptionsData battle_options = OptionsManager.Instance.CurrentOptions;		//get battle options

		for( int i = 0; i < battle_options.MaxCardsOnBoard; i++ )
		{
			BoardCardSlot card_slot_obj		= Instantiate( this.BoardCardSlotTemplate );		//create card slot
			card_slot_obj.transform.parent	= SlotHolder;
			card_slot_obj.transform.localPosition	= Vector3.zero;

			BoardCardSlot card_slot = card_slot_obj.GetComponent<BoardCardSlot>();
			// The list count before each Add gives indices 0 to MaxCardsOnBoard-1, matching list
			// positions.
			card_slot.BoardIndex = slotTable.Count;		//store
			slotTable.Add( card_slot );
		}
	}

	void UpdateSlotsPosition()
	{
		if( SlotHolder.childCount > 0 )
		{
			BattleOptionsData	options				= OptionsManager.Instance.CurrentOptions;
			// The row is centred on HorizontalOffset; with 4 slots, spacing 2 and offset 0, width
			// is 8, start is -4+1=-3, and slots sit at -3, -1, 1 and 3.
			float				holder_width		= SlotHolder.childCount * options.CardSlotHorizontalSpacing;

			float start_pivot	= (-holder_width * 0.5f) + options.HorizontalOffset;
			start_pivot			+= options.CardSlotHorizontalSpacing * 0.5f;
			for( int slot_index = 0; slot_index < SlotHolder.childCount; slot_index++ )
			{
				Transform	slot_transform = SlotHolder.GetChild( slot_index );
				slot_transform.localPosition = new Vector3( start_pivot + ( slot_index * options.CardSlotHorizontalSpacing ), 0.0f, 0.0f );
			}
		}
	}
}
