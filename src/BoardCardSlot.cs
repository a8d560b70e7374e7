/*
 * Runs one board slot: it holds at most one card under an attach bone, shows free, hovered or
 * occupied indicators, and relays summon-end and board events. Awake finds child transforms by
 * fixed paths, hooks the BoardCardSlotAnimator's summon-end callback, hides the slot and turns its
 * collider off, so Initialize and AttachCard must run after Awake. Occupancy is never stored;
 * IsFree and AttachedCard read the attach transform's children, so parenting a card there is what
 * fills the slot. Whether each indicator mesh is shown changes only in SetState, which
 * ToggleCollision, mouse hover, AttachCard and card death all go through.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using TMPro;

using SynoNix;

/// <summary>
/// Behaviour for an available slot among the cards of the deck.
/// </summary>
public class BoardCardSlot : MonoBehaviour, IBuffHolder, IEventPropagator
{
	/// <summary>
	/// Raised by OnSummonAnimationEnded, which forwards the animator's own OnSummonEnded callback.
	/// </summary>
	public delegate void OnSummonEndedDelegate();
	public OnSummonEndedDelegate OnSummonEnded;

	/// <summary>
	/// Hidden hides both indicators, Free shows the empty-slot mesh, Occupied shows the
	/// attached-card indicator, and Hovered shows whichever one fits the slot's occupancy.
	/// </summary>
	public enum BoardCardSlotState
	{
		Free,
		Hovered,
		Occupied,
		Hidden
	};

	public Color		FreeIndicatorFreeColor		= Color.white;
	public Color		FreeIndicatorHoveredColor	= Color.green;

	public Texture		TextureCardIndicatorRegular;
	public Texture		TextureCardIndicatorTaunt;

	public SpriteRenderer	LockedSlotSpriteRenderer;

	public bool			IsFree
	{
		get
		{
			// Any child under the attach bone makes the slot count as occupied, whether or not
			// that child is a card.
			return cardAttachTransform.childCount == 0;
		}
	}

	public BoardCard	AttachedCard
	{
		get
		{
			// Takes the first child under the attach bone, and returns null when the slot is free.
			return this.IsFree == false ? cardAttachTransform.GetChild( 0 ).GetComponent<BoardCard>() : null;
		}
	}

	public bool			IsHoveredChildActive
	{
		get
		{
			// True only while CurrentState is Hovered, and that can hold for an occupied slot as
			// well as a free one.
			return ( CurrentState == BoardCardSlotState.Hovered );
		}
	}

	public Animator		CardAnimator
	{
		get
		{
			return cardSlotAnimator.Animator;
		}
	}

	public Animator CardIndicatorAnimator { get { return this.cardIndicatorAnimator; } }

	/// <summary>
	/// The setter only stores the flag; the locked sprite and collider follow at the next SetState
	/// or ToggleCollision, while LockSlotState updates both at once.
	/// </summary>
	public bool			IsLocked		{ get { return this.isLocked; } set { this.isLocked = value; } }
	public int			BoardIndex		{ get; set; }
	public PLAYER_TYPE	Owner			{ get; set; }

	public MeshRenderer AttachedCardIndicator	{ get; private set; }

	private List<IExecuteOnEvent>	eventExecutors		= new List<IExecuteOnEvent>();
	private BoxCollider		EmptySlotBoxCollider;
	private bool			isLocked;
	private MeshRenderer	FreeSlotMeshIndicator;
	private Transform		cardAttachTransform;
	private BoardCardSlotAnimator			cardSlotAnimator;
	private BoardCardSlotState				CurrentState;
	private UnityEngine.Animator			cardIndicatorAnimator;


	void Awake()
	{
		EmptySlotBoxCollider	= GetComponent<BoxCollider>();

	    FreeSlotMeshIndicator = transform.Find("CARD_HAND_SLOT").GetComponent<MeshRenderer>();
	    // The attached-card indicator comes from the CardSlotSkeleton hierarchy, while cards
	    // attach under CardSkeleton; a missing path throws in Awake.
	    AttachedCardIndicator = transform.Find("CardSlotSkeleton/Root_bone/Card_anim_bone").GetChild(0).GetComponent<MeshRenderer>();

        cardAttachTransform = transform.Find("CardSkeleton/Root_bone/Card_anim_bone");
        cardSlotAnimator = transform.Find("CardSkeleton").GetComponent<BoardCardSlotAnimator>();
        cardIndicatorAnimator = this.transform.Find("CardSlotSkeleton").GetComponent<UnityEngine.Animator>();

		cardSlotAnimator.OnSummonEnded += OnSummonAnimationEnded;

		// This leaves the slot Hidden with its collider off until a caller enables collision.
		ToggleCollision( false );
		IsLocked		= false;

		SetState( BoardCardSlotState.Hidden );

		// Stays -1 until the owning BoardCards gives the slot its list position.
		BoardIndex		= -1;		//invalid id

		this.ReloadEventExecutors();
	}

	public void OnMouseEnter()
	{
		// Hover reacts only while the collider is on, so hidden or locked slots ignore the mouse.
		if( this.EmptySlotBoxCollider.enabled == true )
		{
			SetState( BoardCardSlotState.Hovered );
		}
	}

	public void OnMouseExit()
	{
		if( this.EmptySlotBoxCollider.enabled == true )
		{
			// Leaving the slot restores Free or Occupied depending on whether a card is attached.
			SetState( this.AttachedCard == null ? BoardCardSlotState.Free : BoardCardSlotState.Occupied );
		}
	}

	public PLAYER_TYPE GetOwner()
	{
		return this.Owner;
	}

	public void ToggleCollision( bool is_enabled )
	{
		BoardCardSlotState	new_state;

		// A locked slot is always Hidden with its collider off, whatever the argument; for example
		// ToggleCollision(true) on a locked slot still hides it.
		if( this.isLocked == true || is_enabled == false)
		{
			new_state			= BoardCardSlotState.Hidden;
			EmptySlotBoxCollider.enabled = false;
		}
		else
		{
			new_state			= this.AttachedCard == null ? BoardCardSlotState.Free : BoardCardSlotState.Occupied;
			EmptySlotBoxCollider.enabled = is_enabled;
		}

		SetState( new_state );
	}

	public void Initialize( PLAYER_TYPE player_type )
	{
		this.Owner	= player_type;

		if( player_type == PLAYER_TYPE.AI )
		{
			// AI slots face the other way, and the indicator is turned -90 degrees about X so it
			// stays readable.
			this.transform.rotation	= Quaternion.Euler( 0.0f, 180.0f, 0.0f );
			this.AttachedCardIndicator.transform.localRotation	= Quaternion.Euler( -90, 0f, 0f );
		}
	}

	public void AttachCard( BoardCard card )
	{
		// On an occupied slot this logs an error and calls Debug.Break, which pauses the Editor;
		// the rest of the method still runs.
		if( this.IsFree == false )
		{
			Debug.LogError( string.Format("BoardCardSlot.AttachCard called on a non free slot (card #{0}).", card.name) );
			Debug.Break();
		}

		card.Location		= CARD_LOCATION.Board;
		card.BoardCardIndex	= BoardIndex;

		// Parenting the card under the attach bone is what makes IsFree false and AttachedCard
		// return this card.
		card.transform.SetParent( cardAttachTransform, true, true );		//attach
		ToggleCollision( false );
		SetState( BoardCardSlotState.Hidden );

		foreach( ICardEventBehaviour behaviour in card.EventBehaviours )
		{
			IMustTarget	must_target_effect = behaviour as IMustTarget;

			// The collider is turned back on only if some behaviour is a manual-target effect that
			// can be played on the owner's side and whose target kind passes AcceptMe;
			// ToggleCollision(true) then sets the slot Occupied.
			if( must_target_effect != null &&
				must_target_effect.GetTargetMode() == CARD_TARGET_MODE.Manual &&
				must_target_effect.EffectCanBePlayed() == true &&
				behaviour.GetTargetBoardSide().ValidateSide( CARD_TARGET_BOARD_SIDE.Owner ) &&
				behaviour.GetTargetKind().AcceptMe() )
			{
				ToggleCollision( true );
			}
		}

		this.cardSlotAnimator.PlaySummonAnimation( card.Defense.CurrentBehaviorData.Taunt );

		// OnCardDeath resets the slot's animations and indicators when this card dies.
		card.Life.OnDead	+= OnCardDeath;		//listen to card death (remove from board)

		// The indicator texture switches to the taunt version when the card's current defense data
		// has Taunt set.
		this.AttachedCardIndicator.material.SetTexture( "_Diffuse", card.Defense.CurrentBehaviorData.Taunt == false ? this.TextureCardIndicatorRegular : this.TextureCardIndicatorTaunt );
	}

	public void LockSlotState( bool lock_state )
	{
		isLocked = lock_state;
		// The sprite follows the new lock flag at once, and ToggleCollision(false) hides the slot
		// and turns its collider off.
		LockedSlotSpriteRenderer.enabled = IsLocked;

		ToggleCollision( false );
	}

	public void ReloadEventExecutors()
	{
		// Gathers every IExecuteOnEvent component on this GameObject; call it again after adding
		// or removing such components.
		this.eventExecutors = base.GetComponents<IExecuteOnEvent>().ToList();
		if( this.eventExecutors == null )
		{
			this.eventExecutors = new List<IExecuteOnEvent>();
		}
	}

	public IEnumerable<Routine> PropagateEvent( CardEventInstigatorType instigator, CardEventBehaviourType event_type, Card instigator_card )
	{
		// Executors run in the order they were collected, and each one's routines are yielded in
		// turn, only as the caller enumerates them.
		foreach( IExecuteOnEvent execute_on_event in this.eventExecutors )
		{
			foreach( Routine routine in execute_on_event.Execute( instigator, event_type, null ) )
			{
				yield return routine;
			}
		}
	}
    
    /// <summary>
    /// The card is not removed from the attach bone here, so IsFree stays false until the card
    /// leaves that transform.
    /// </summary>
    void OnCardDeath(BoardCard board_card)
    {
		//get rid of summon assets
		SetState( BoardCardSlotState.Hidden );

		//get rid of attack animation
		CardAnimator.SetBool( "CardIsAttacking", false );
		CardAnimator.SetBool( "CardIsAttackingPlayer", false );
		
		//get rid of taunt animations
		CardAnimator.SetBool( "CardIsProtectedByTaunt", false );
		this.CardIndicatorAnimator.SetBool( "CardIsProtectedByTaunt", false );
    }

	void OnSummonAnimationEnded()
	{
		if( this.OnSummonEnded != null )
		{
			this.OnSummonEnded();
		}
	}

	void SetState( BoardCardSlotState new_state )
	{
		CurrentState						= new_state;
		// The locked sprite is refreshed on every state change, so it stays in step with IsLocked.
		LockedSlotSpriteRenderer.enabled	= IsLocked;

		switch( new_state )
		{
			case BoardCardSlotState.Hidden:
				FreeSlotMeshIndicator.gameObject.SetActive( false );
				this.AttachedCardIndicator.gameObject.SetActive( false );
				break;

			case BoardCardSlotState.Free:
				FreeSlotMeshIndicator.gameObject.SetActive( true );
				FreeSlotMeshIndicator.material.SetColor( "_Color_Effect", FreeIndicatorFreeColor );
				AttachedCardIndicator.gameObject.SetActive( false );
				AttachedCardIndicator.material.SetColor( "_Color_Effect", FreeIndicatorFreeColor );
				break;

			case BoardCardSlotState.Hovered:
				if( this.AttachedCard == null )
				{
					FreeSlotMeshIndicator.gameObject.SetActive( true );
					AttachedCardIndicator.gameObject.SetActive( false );
				}
				else
				{
					FreeSlotMeshIndicator.gameObject.SetActive( false);
					AttachedCardIndicator.gameObject.SetActive( true );
				}

				// Hovered tints both indicators; Free and Occupied reset both to the free colour.
				FreeSlotMeshIndicator.material.SetColor( "_Color_Effect", FreeIndicatorHoveredColor );
				AttachedCardIndicator.material.SetColor( "_Color_Effect", FreeIndicatorHoveredColor );
				break;

			case BoardCardSlotState.Occupied:
				FreeSlotMeshIndicator.gameObject.SetActive( false );
				FreeSlotMeshIndicator.material.SetColor( "_Color_Effect", FreeIndicatorFreeColor );
				AttachedCardIndicator.gameObject.SetActive(true);
				AttachedCardIndicator.material.SetColor( "_Color_Effect", FreeIndicatorFreeColor );
				break;
		}
	}
}
