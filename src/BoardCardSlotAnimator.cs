/*
 * Drives a slot's summon animation on the CardSkeleton child and turns its public end-of-clip
 * methods into callbacks. EndSummon raises OnSummonEnded, which BoardCardSlot forwards on;
 * EndAttack and StartIdle reach the slot's attached card through the parent slot.
 */
using UnityEngine;
using SynoNix;

/// <summary>
/// Behaviour controlling board card slots animations.
/// </summary>
public class BoardCardSlotAnimator : MonoBehaviour 
{
	public delegate void OnSummonEndDelegate();
	public OnSummonEndDelegate OnSummonEnded;

	public Animator Animator { get; private set; }

	BoardCardSlot		parentSlot;

	public void Awake()
	{
		// The parent transform must carry the BoardCardSlot component.
		this.parentSlot	= this.transform.parent.GetComponent<BoardCardSlot>();

		Animator		= GetComponent<Animator>();
	}

	public void PlaySummonAnimation( bool card_is_taunt )
	{
		// The trigger starts the summon, and CardIsTaunt chooses the taunt variant.
		Animator.SetTrigger( "CardIsSummoned" );
		Animator.SetBool( "CardIsTaunt", card_is_taunt );
	}

	public void EndSummon()
	{
		if( this.OnSummonEnded != null )
		{
			this.OnSummonEnded();
		}
	}

	public void EndAttack()
	{
		// Requires that the parent slot holds a card, since AttachedCard is read without a null
		// check.
		if( this.parentSlot.AttachedCard.ActiveCardMesh.OnEffectEnded != null )
		{
			this.parentSlot.AttachedCard.ActiveCardMesh.OnEffectEnded( CardEffectEvent.EndAttack );
		}
	}

	public void StartIdle()
	{
		if( this.parentSlot.AttachedCard.ActiveCardMesh.OnEffectEnded != null )
		{
			this.parentSlot.AttachedCard.ActiveCardMesh.OnEffectEnded( CardEffectEvent.StartIdle );
		}
	}
}
