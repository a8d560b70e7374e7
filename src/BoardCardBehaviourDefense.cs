/*
 * Resolves incoming damage on a board card: taunt redirection, divine shield absorption, the
 * damage itself, then ripost. DefendDamage is the entry point attacks call. A non-taunt card hands
 * tauntable damage to a nearby living taunt card, a shield swallows one whole hit, and a surviving
 * ripost card strikes back through the attacker's own DefendDamage. Execute sets up the shield and
 * taunt visuals at Battlecry and removes them at Deathrattle. Neighbours' protection visuals are
 * switched on and off through PlayTauntProtectionGainEffect and PlayTauntProtectionLostEffect.
 */
using System.Collections.Generic;
using System;
using SynoNix;
using UnityEngine;

public class BoardCardBehaviourDefense : CardBehaviour<CardBehaviourDefenseData, DefenseData>, IExecuteOnEvent
{
	[Header("Damage Type")]
	public DamageType RipostDamageType;
	public DamageType TauntedDamageType;

	[Header("Effects")]
	public CardEffect TauntBattlecryEffect;
	public CardEffect TauntAbsorbDamageEffect;
	public CardEffect TauntGainProtectionEffect;
	public CardEffect TauntLostProtectionEffect;

	public CardEffect DivineShieldGainEffect;
	public CardEffect DivineShieldLostEffect;

	public CardEffect RipostEffect;

	/// <summary>
	/// Whether the shield is still up. It is copied from the data at initialisation and cleared by
	/// the first absorbed hit; only InitializeInternal sets it back.
	/// </summary>
	bool hasDivineShield;
	CardEffect divineShieldEffect;
	/// <summary>
	/// Kept protection visual. The null check in PlayTauntProtectionGainEffect keeps a second
	/// instance from being created.
	/// </summary>
	CardEffect tauntGainEffect;

	protected override void InitializeInternal()
	{
		base.InitializeInternal();

		hasDivineShield = CurrentBehaviorData.DivineShield;
	}

	public IEnumerable<Routine> Execute (CardEventInstigatorType instigator, CardEventBehaviourType game_event, Card instigator_card)
	{
		switch (instigator)
		{
			case CardEventInstigatorType.OwningCard:
				if (game_event == CardEventBehaviourType.Battlecry)
				{
					foreach (Routine routine in InstantiateDivineShieldEffect())
					{
						yield return routine;
					}

					foreach (Routine routine in InstantiateTauntProtectionEffect())
					{
						yield return routine;
					}
				}
				else if (game_event == CardEventBehaviourType.Deathrattle)
				{
					if (divineShieldEffect != null)
					{
						foreach (Routine routine in CardEffect.DestroyEffect(divineShieldEffect))
						{
							yield return routine;
						}
					}

					if (CurrentBehaviorData.Taunt)
					{
						foreach (Routine routine in StopProtectionEffectForTauntedCards())
						{
							yield return routine;
						}
					}
				}
				break;

			default:
				break;
		}
	}

	public IEnumerable<Routine> DefendDamage(int damage_points, DamageType damage_type, BoardCard attacking_card)
	{
		// A card at zero or less health ignores further damage, including redirected and ripost
		// hits.
		if (ParentBoardCard.Life.CurrentHealth <= 0)
		{
			yield break;
		}

		if (!CurrentBehaviorData.Taunt)
		{
			if (damage_type.CanBeTaunted)
			{
				// The redirected hit uses TauntedDamageType, so that type's flags decide whether
				// the taunt card's shield and ripost apply. This card then takes nothing.
				BoardCard taunting_card = GetTauntingCard();

				if (taunting_card != null)
				{
					foreach (Routine routine in taunting_card.Defense.DefendDamage(damage_points, TauntedDamageType, attacking_card))
					{
						yield return routine;
					}

					yield break;
				}
			}
		}
		else
		{
			// A taunt card plays its absorb effect and then defends normally below.
			foreach (Routine routine in CardEffect.InstantiateAndRunEffect(TauntAbsorbDamageEffect, ParentBoardCard))
			{
				yield return routine;
			}
		}

		// The shield absorbs the whole hit whatever its size. For example, 7 damage on a shielded
		// card removes the shield and leaves health unchanged.
		if (damage_type.CanBeAbsorbedByDivineShield && hasDivineShield)
		{
			if (divineShieldEffect != null)
			{
				foreach (Routine routine in CardEffect.DestroyEffect(divineShieldEffect))
				{
					yield return routine;
				}
			}

			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DivineShieldAttack);

			if (DivineShieldLostEffect != null)
			{
				foreach (Routine routine in PlayEffect(DivineShieldLostEffect, CurrentBehaviorData.DivineShieldLostEffectOverride))
				{
					yield return routine;
				}
			}

			hasDivineShield = false;

			yield break;
		}

		if (ParentBoardCard.Life.IsDead)
		{
			yield break;
		}

		foreach (Routine routine in ParentBoardCard.Life.TakeDamage(damage_points, damage_type))
        {
			yield return routine;

            // Stops consuming damage routines if the card or its Life is torn down mid-damage.
            if (ParentBoardCard == null || ParentBoardCard.Life == null)
            {
                break;
            }
        }

		// MakeDamage is propagated with the attacker as instigator, only after damage has actually
		// been applied.
		foreach (Routine routine in Board.Get.PropagateEvent(CardEventBehaviourType.MakeDamage, attacking_card, true))
		{
			yield return routine;
		}

		// Ripost needs a handicap that allows it (or no handicap), a damage type that can trigger
		// it, the Ripost flag, and both cards still alive.
		if ((ParentBoardCard.Handicap == null || ParentBoardCard.Handicap.CanRipost) &&
			damage_type.CanTriggerRipost &&
			CurrentBehaviorData.Ripost &&
			!attacking_card.Life.IsDead &&
			!ParentBoardCard.Life.IsDead)
		{
			if (ParentBoardCard.Attack.AttackCardStartEffect != null)
			{
				foreach (Routine routine in CardEffect.InstantiateAndRunEffect(ParentBoardCard.Attack.AttackCardStartEffect, ParentBoardCard))
				{
					yield return routine;
				}
			}

			foreach (Routine routine in PlayEffect(RipostEffect, CurrentBehaviorData.RipostEffectOverride))
			{
				yield return routine;
			}

			if (ParentBoardCard.Attack.AttackCardEndEffect != null)
			{
				foreach (Routine routine in CardEffect.InstantiateAndRunEffect(ParentBoardCard.Attack.AttackCardEndEffect, ParentCard))
				{
					yield return routine;
				}
			}

			// Retaliation deals this card's AttackPoints through the attacker's DefendDamage, so
			// the attacker's taunt, shield and ripost apply. If RipostDamageType can trigger
			// ripost, two ripost cards keep answering each other.
			foreach (Routine routine in attacking_card.Defense.DefendDamage(ParentBoardCard.Attack.CurrentBehaviorData.AttackPoints, RipostDamageType, ParentBoardCard))
			{
				yield return routine;
			}
		}
	}
	
	/// <summary>
	/// Shows the protected visual on a non-taunt card covered by a living taunt neighbour.
	/// </summary>
	public IEnumerable<Routine> PlayTauntProtectionGainEffect()
	{
		if (!CurrentBehaviorData.Taunt)
		{
			if (GetTauntingCard() != null)
			{
				if (tauntGainEffect == null && TauntGainProtectionEffect != null)
				{
					tauntGainEffect = CardEffect.InstantiateEffect(TauntGainProtectionEffect, ParentBoardCard, CardEffect.EffectDestructionOverride.ForceKeep);
					
					foreach(Routine routine in CardEffect.RunEffect(tauntGainEffect))
					{
						yield return routine;
					}
				}
			}
		}
	}
	
	public IEnumerable<Routine> PlayTauntProtectionLostEffect()
	{
		// Another taunt still covers this card, so its protection stays.
		if (GetTauntingCard() != null)
		{
			yield break;
		}

		if (tauntGainEffect != null)
		{
			foreach (Routine routine in CardEffect.DestroyEffect(tauntGainEffect))
			{
				yield return routine;
			}
		}

        // The lost-protection visual is skipped for dead cards.
        if (!ParentBoardCard.Life.IsDead)
        {
			foreach(Routine routine in CardEffect.InstantiateAndRunEffect(TauntLostProtectionEffect, ParentBoardCard))
			{
				yield return routine;
			}
		}
	}

	protected override DefenseData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
	{
		return buff_data.Defense;
	}

	protected override DefenseData GetBuffedData(IEnumerable<DefenseData> data_table)
	{
		return new DefenseData(data_table);
	}

	/// <summary>
	/// Checks own-board neighbours within 5 and returns the first living taunt card whose TauntSize
	/// reaches it. A taunt card at index 2 with size 1 covers indices 1 to 3, but not 4.
	/// </summary>
	private BoardCard GetTauntingCard()
	{
		var own_board_cards = Board.Get.GetBoardCards(ParentBoardCard.Owner);
		IEnumerable<BoardCard> neighbour_cards = own_board_cards.GetNeighbourCards(ParentBoardCard, 5, -1);

		foreach (BoardCard card in neighbour_cards)
		{
			if (card.Life.IsDead)
			{
				continue;
			}

			if (card.Defense.CurrentBehaviorData.Taunt)
			{
				int index = card.BoardCardIndex;

				int delta = Mathf.Abs(index - ParentBoardCard.BoardCardIndex);

				int taunt_size = card.Defense.CurrentBehaviorData.TauntSize;

				if (taunt_size >= delta)
				{
					return card;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// The override wins over the default effect; when both are null nothing plays.
	/// </summary>
	IEnumerable<Routine> PlayEffect(CardEffect default_effect, CardEffect effect_override)
	{
		CardEffect effect = effect_override != null ? effect_override : default_effect;

		if (effect != null)
		{
			foreach (Routine routine in CardEffect.InstantiateAndRunEffect(effect, ParentBoardCard))
			{
				yield return routine;
			}
		}
	}

	IEnumerable<Routine> InstantiateDivineShieldEffect()
	{
		if (CurrentBehaviorData.DivineShield &&
			DivineShieldGainEffect != null)
		{
			divineShieldEffect = CardEffect.InstantiateEffect(DivineShieldGainEffect, ParentCard, CardEffect.EffectDestructionOverride.ForceKeep);
			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DivineShield);
			foreach (Routine routine in CardEffect.RunEffect(divineShieldEffect))
			{
				yield return routine;
			}
		}
	}

	/// <summary>
	/// A non-taunt card only checks its own protection. A taunt card plays its battlecry effect and
	/// then has each neighbour within TauntSize check theirs.
	/// </summary>
	IEnumerable<Routine> InstantiateTauntProtectionEffect()
	{
		if (!CurrentBehaviorData.Taunt)
		{
			foreach (Routine routine in PlayTauntProtectionGainEffect())
			{
				yield return routine;
			}

			yield break;
		}
		else
		{
			foreach (Routine routine in CardEffect.InstantiateAndRunEffect(TauntBattlecryEffect, ParentBoardCard))
			{
				yield return routine;
			}
		}

		int taunt_size = CurrentBehaviorData.TauntSize;

		BoardCards board_cards = Board.Get.GetBoardCards(ParentBoardCard.Owner);
		IEnumerable<BoardCard> neighbours = board_cards.GetNeighbourCards(ParentBoardCard, taunt_size, -1);

		List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

		foreach (BoardCard card in neighbours)
		{
			routine_list.Add(card.Defense.PlayTauntProtectionGainEffect());
		}

		yield return new ParallelizedMultiRoutines(routine_list);
	}

	/// <summary>
	/// When a taunt card dies, each neighbour within TauntSize re-checks its cover and drops its
	/// protection only if no other taunt reaches it.
	/// </summary>
	IEnumerable<Routine> StopProtectionEffectForTauntedCards()
	{
		int taunt_size = CurrentBehaviorData.TauntSize;

		BoardCards board_cards = Board.Get.GetBoardCards(ParentBoardCard.Owner);
		IEnumerable<BoardCard> neighbours = board_cards.GetNeighbourCards(ParentBoardCard, taunt_size, -1);

		List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

		foreach (BoardCard card in neighbours)
		{
			routine_list.Add(card.Defense.PlayTauntProtectionLostEffect());
		}

		yield return new ParallelizedMultiRoutines(routine_list);
	}
}
