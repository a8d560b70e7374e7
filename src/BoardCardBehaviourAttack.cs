/*
 * Runs a minion's combat on the board. This covers a card-versus-card exchange in up to three
 * phases, direct hits on the opposing player, pierce and splash side damage, and the windfury
 * visual. MutualAttackCard first propagates BeforeMinionAttack for both cards in parallel, then
 * runs the first, second and third phases in order, and stops early once the game is over. Each
 * phase collects start, damage and after-attack routines for whichever side its predicates select,
 * then yields them as three parallel batches. Hits on cards go through the target's
 * Defense.DefendDamage, and pierce and splash follow in BoardCardEffectsOnHit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using SynoNix;
using TMPro;

public class BoardCardBehaviourAttack : CardBehaviour<CardBehaviourAttackData, AttackData>, IExecuteOnEvent
{
	[Header("Damage Type")]
	public DamageType AttackDamageType;
	public DamageType AttackAntiHeroDamageType;
	public DamageType AttackSplashDamageType;
	public DamageType AttackPierceDamageType;
	public DamageType AttackTrampleDamageType;

	[Header("Effects")]
	public CardEffect AttackBuffEffect;
	public CardEffect AttackCardStartEffect;
	public CardEffect AttackCardImpactEffect;
	public CardEffect AttackCardEndEffect;
	public CardEffect AttackPlayerStartEffect;
	public CardEffect AttackPlayerImpactEffect;
	public CardEffect AttackPlayerEndEffect;
	public CardEffect AntiHeroCardEffect;
	public CardEffect PierceCardEffect;
	public CardEffect SplashCardCenterEffect;
	public CardEffect SplashCardLeftEffect;
	public CardEffect SplashCardRightEffect;
	public CardEffect WindfuryCardEffect;

	public CardBehaviour.OnValueChanged OnAttackChanged;

	//Registered during the first invocation
	public int MinionPlayedCount;

	/// <summary>
	/// Kept windfury visual, created at Battlecry and destroyed at Deathrattle. It stays null when
	/// the card lacks windfury or WindfuryCardEffect is unset, and then the Deathrattle branch does
	/// nothing.
	/// </summary>
	CardEffect windfuryEffect;

	/// <summary>
	/// Reacts only to events the owning card instigates; any other instigator yields nothing.
	/// </summary>
	public IEnumerable<Routine> Execute (CardEventInstigatorType instigator, CardEventBehaviourType game_event, Card instigator_card)
	{
		switch (instigator)
		{
			case CardEventInstigatorType.OwningCard:
				if (game_event == CardEventBehaviourType.Battlecry)
				{
					if (CurrentBehaviorData.Windfury && WindfuryCardEffect != null)
					{
						// ForceKeep keeps the effect alive after RunEffect finishes, so the visual
						// persists until Deathrattle destroys it.
						windfuryEffect = CardEffect.InstantiateEffect(WindfuryCardEffect, ParentCard, CardEffect.EffectDestructionOverride.ForceKeep);

						BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Windfury);

						foreach (Routine routine in CardEffect.RunEffect(windfuryEffect))
						{
							yield return routine;
						}
					}
				}
				else if (game_event == CardEventBehaviourType.Deathrattle && windfuryEffect != null)
				{
					foreach (Routine routine in CardEffect.DestroyEffect(windfuryEffect))
					{
						yield return routine;
					}
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Colours the attack number against BaseAttack. With base 3, a current 2 shows a red "2", a
	/// current 5 shows green, and 3 shows white.
	/// </summary>
	public override void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
	{
		TextMeshPro attack_mesh = GetTextMesh(card_mesh, "AttackText");
		attack_mesh.text = CurrentBehaviorData.AttackPoints.ToString();
		if (CurrentBehaviorData.AttackPoints < CurrentBehaviorData.BaseAttack)
		{
			attack_mesh.color = Color.red;
		}
		else if (CurrentBehaviorData.AttackPoints > CurrentBehaviorData.BaseAttack)
		{
			attack_mesh.color = Color.green;
		}
		else
		{
			attack_mesh.color = Color.white;
		}
	}

	public IEnumerable<Routine> MutualAttackCard(BoardCard opposing_card)
	{
		List<IEnumerable<Routine>> before_attack_routine_list = new List<IEnumerable<Routine>>();

		before_attack_routine_list.Add(Board.Get.PropagateEvent(CardEventBehaviourType.BeforeMinionAttack, ParentBoardCard, true));
		before_attack_routine_list.Add(Board.Get.PropagateEvent(CardEventBehaviourType.BeforeMinionAttack, opposing_card, true));

		// Both BeforeMinionAttack propagations must finish before the first phase reads life and
		// attack values.
		yield return new ParallelizedMultiRoutines(before_attack_routine_list);

		foreach (Routine routine in FirstAttackPhase(opposing_card))
		{
			yield return routine;
		}

		// A player killed in an earlier phase ends the exchange, so no later phase runs.
		if (BattleManager.Get.GameIsOver)
		{
			yield break;
		}

		foreach (Routine routine in SecondAttackPhase(opposing_card))
		{
			yield return routine;
		}

		if (BattleManager.Get.GameIsOver)
		{
			yield break;
		}

		foreach (Routine routine in ThirdAttackPhase(opposing_card))
		{
			yield return routine;
		}
	}

	public void SetupOnFirstInvocation()
	{
		// Snapshots the board's total minion count, which GetBuffedData passes into AttackData.
		// Buffed data built before this call sees the default 0.
		MinionPlayedCount = Board.Get.TotalOnBoardMinionCount;
	}

	/// <summary>
	/// player_predicate decides whether this card strikes in the phase, and enemy_predicate whether
	/// the opposing card does. Both alive flags are read once before anything runs, so each side's
	/// strike is decided on the state from before this phase's damage, and mutual hits land
	/// together.
	/// </summary>
	private IEnumerable<Routine> AttackPhase(BoardCard opposing_card, Func<bool> player_predicate, Func<bool> enemy_predicate)
	{
		List<IEnumerable<Routine>> start_routine_list = new List<IEnumerable<Routine>>();
		List<IEnumerable<Routine>> damage_routine_list = new List<IEnumerable<Routine>>();
		List<IEnumerable<Routine>> after_attack_routine_list = new List<IEnumerable<Routine>>();

		bool card_is_alive = !ParentBoardCard.Life.IsDead;
		bool opposing_card_is_alive = !opposing_card.Life.IsDead;


		if (player_predicate())
		{
			if (card_is_alive && ParentBoardCard.CanAttack())
			{
				if (opposing_card_is_alive)
				{
					// A zero-attack strike is skipped unless the card both pierces and has nonzero
					// anti-hero points. In that case it can still damage the player through
					// BoardCardEffectsOnHit.
					if (CurrentBehaviorData.AttackPoints != 0 || (CurrentBehaviorData.PierceDamage && CurrentBehaviorData.AntiHeroDamage && CurrentBehaviorData.AntiHeroAttackPoints != 0))
					{
						start_routine_list.Add(StartEffect(ParentBoardCard));

						damage_routine_list.Add(opposing_card.Defense.DefendDamage(CurrentBehaviorData.AttackPoints, AttackDamageType, ParentBoardCard));
						damage_routine_list.Add(BoardCardEffectsOnHit(ParentBoardCard, opposing_card));
						damage_routine_list.Add(CardEffect.InstantiateAndRunEffect(AttackCardEndEffect, ParentCard));

						after_attack_routine_list.Add(Board.Get.PropagateEvent(CardEventBehaviourType.AfterMinionAttack, ParentBoardCard, true));
					}
				}
				else
				{
					// If the opposing card is already dead, this card hits the opponent player
					// directly. This is yielded at once, not batched with the routines below.
					foreach (Routine routine in AttackPlayer(BattleManager.OpponentInfos))
					{
						yield return routine;
					}
				}
			}
		}

		if (enemy_predicate())
		{
			if (opposing_card_is_alive && opposing_card.CanAttack())
			{
				if (card_is_alive)
				{
					var opposing_attack = opposing_card.Attack.CurrentBehaviorData;
					if (opposing_attack.AttackPoints != 0 || (opposing_attack.PierceDamage && opposing_attack.AntiHeroDamage && opposing_attack.AntiHeroAttackPoints != 0))
					{
						start_routine_list.Add(StartEffect(opposing_card));

						// This card's own Defense handles the hit, taking the opposing card's
						// AttackPoints.
						damage_routine_list.Add(ParentBoardCard.Defense.DefendDamage(opposing_card.Attack.CurrentBehaviorData.AttackPoints, AttackDamageType, opposing_card));

						after_attack_routine_list.Add(Board.Get.PropagateEvent(CardEventBehaviourType.AfterMinionAttack, opposing_card, true));

						damage_routine_list.Add(BoardCardEffectsOnHit(opposing_card, ParentBoardCard));
						damage_routine_list.Add(CardEffect.InstantiateAndRunEffect(opposing_card.Attack.AttackCardEndEffect, opposing_card));
					}
				}
				else
				{
					// The mirror case: when this card is dead, the opposing card attacks the local
					// player.
					foreach (Routine routine in opposing_card.Attack.AttackPlayer(BattleManager.PlayerInfos))
					{
						yield return routine;
					}
				}
			}
		}

		// Start effects for both sides run together, then all damage and on-hit routines run
		// together, and after-attack events run last.
		yield return new ParallelizedMultiRoutines(start_routine_list);

		yield return new ParallelizedMultiRoutines(damage_routine_list);

		// If damage ended the game, AfterMinionAttack is not propagated.
		if (BattleManager.Get.GameIsOver)
		{
			yield break;
		}

		yield return new ParallelizedMultiRoutines(after_attack_routine_list);
	}

	public IEnumerable<Routine> FirstAttackPhase(BoardCard opposing_card)
	{
		// Only cards with Initiative strike in the first phase.
		return AttackPhase(opposing_card, () => CurrentBehaviorData.Initiative, () => opposing_card.Attack.CurrentBehaviorData.Initiative);
	}

	public IEnumerable<Routine> SecondAttackPhase(BoardCard opposing_card)
	{
		// Cards without Initiative strike here, and so do Initiative cards with Windfury as their
		// second strike. An Initiative+Windfury card strikes in phases 1 and 2, a Windfury-only
		// card in 2 and 3, and a plain card only in 2.
		return AttackPhase(opposing_card, () => !CurrentBehaviorData.Initiative || CurrentBehaviorData.Windfury, () => !opposing_card.Attack.CurrentBehaviorData.Initiative || opposing_card.Attack.CurrentBehaviorData.Windfury);
	}

	public IEnumerable<Routine> ThirdAttackPhase(BoardCard opposing_card)
	{
		// Only Windfury cards without Initiative strike a third time.
		return AttackPhase(opposing_card, () => !CurrentBehaviorData.Initiative && CurrentBehaviorData.Windfury, () => !opposing_card.Attack.CurrentBehaviorData.Initiative && opposing_card.Attack.CurrentBehaviorData.Windfury);
	}

	/// <summary>
	/// Reads the start effect from the given card, not from this behaviour, so either combatant can
	/// use it.
	/// </summary>
	public IEnumerable<Routine> StartEffect (BoardCard card)
	{
		if (card.Attack.AttackCardStartEffect != null)
		{
			foreach (Routine routine in CardEffect.InstantiateAndRunEffect(card.Attack.AttackCardStartEffect, card))
			{
				yield return routine;
			}
		}
	}

	/// <summary>
	/// Static so either side's on-hit effects can run. Every value is read from card.Attack.
	/// </summary>
	public static IEnumerable<Routine> BoardCardEffectsOnHit(BoardCard card, BoardCard opposing_card)
	{
		AttackData buffed_data = card.Attack.CurrentBehaviorData;

		if (card.Attack.CurrentBehaviorData.PierceDamage)
		{
			int anti_hero_damage = 0;
			// A data-level override replaces the behaviour's default pierce effect.
			CardEffect pierce_card_effect = buffed_data.PierceEffectOverride != null ? buffed_data.PierceEffectOverride : card.Attack.PierceCardEffect;

			if (pierce_card_effect != null)
			{
				BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Pierce);

				foreach (Routine routine in CardEffect.InstantiateAndRunEffect(pierce_card_effect, card))
				{
					yield return routine;
				}
			}

			if (buffed_data.AntiHeroDamage)
			{
				anti_hero_damage += buffed_data.AntiHeroAttackPoints;
			}

			// Pierce also damages the striker owner's opponent. The amount is AttackPoints plus
			// AntiHeroAttackPoints when AntiHeroDamage is set: 3 attack with 2 anti-hero deals 5
			// to the player, on top of the hit on the card.
			foreach (Routine routine in BattleManager.Get.GetOtherPlayerInfos(card.Owner).TakeDamage(buffed_data.AttackPoints + anti_hero_damage, card.Attack.AttackPierceDamageType))
			{
				yield return routine;
			}
		}

		if (buffed_data.SplashDamage)
		{
			// The neighbours of the struck card within SplashSize, taken from the board opposite
			// the striker.
			List<BoardCard> splash_damage_neighbours = GetSplashDamageTargets(card, opposing_card);
		
			// Visuals run before splash damage. PlayImpactEffects yields a single batch, so the
			// splash sound plays once.
			foreach (Routine routine in card.Attack.PlayImpactEffects(opposing_card, splash_damage_neighbours))
			{
				BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Splash);

				yield return routine;
			}
			
			foreach (Routine routine in card.Attack.ApplySplashDamage(opposing_card, splash_damage_neighbours))
			{
				yield return routine;
			}
		}
	}

	/// <summary>
	/// Direct attack on a player, repeated once for Windfury. For example, 4 attack with Windfury
	/// lands two hits of 4.
	/// </summary>
	public IEnumerable<Routine> AttackPlayerOnly(PlayerInfos opponent)
	{
		foreach (Routine routine in AttackPlayer(opponent))
		{
			yield return routine;
		}

		if (CurrentBehaviorData.Windfury)
		{
			foreach (Routine routine in AttackPlayer(opponent))
			{
				yield return routine;
			}
		}
	}

	public IEnumerable<Routine> AttackPlayer(PlayerInfos opponent)
	{
		// A Parallized handicap cancels the whole attack, effects included.
		if (ParentBoardCard.Handicap != null && ParentBoardCard.Handicap.HintType == HintType.Parallized)
		{
			yield break;
		}

		// Nothing happens unless there is attack damage or nonzero anti-hero damage to deal.
		if (CurrentBehaviorData.AttackPoints != 0 || (CurrentBehaviorData.AntiHeroDamage && CurrentBehaviorData.AntiHeroAttackPoints != 0))
		{
            if (AttackPlayerStartEffect != null)
            {
				{
					foreach (Routine routine in CardEffect.InstantiateAndRunEffect(AttackPlayerStartEffect, ParentCard))
					{
						yield return routine;
					}
				}
            }

			if (AttackPlayerImpactEffect != null)
			{
				{
					foreach (Routine routine in CardEffect.InstantiateAndRunEffect(AttackPlayerImpactEffect, ParentCard))
					{
						yield return routine;
					}
				}
			}

			BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.HeroAttacked);

            if (AttackPlayerEndEffect != null)
            {
				{
					foreach (Routine routine in CardEffect.InstantiateAndRunEffect(AttackPlayerEndEffect, ParentCard))
					{
						yield return routine;
					}
				}
            }

			// Anti-hero points are added on player hits: 2 attack with 3 anti-hero deals 5.
			if (CurrentBehaviorData.AntiHeroDamage)
			{
				foreach (Routine routine in opponent.TakeDamage(CurrentBehaviorData.AttackPoints + CurrentBehaviorData.AntiHeroAttackPoints, AttackDamageType))
				{
					yield return routine;
				}
			}
			else
			{
				foreach (Routine routine in opponent.TakeDamage(CurrentBehaviorData.AttackPoints, AttackDamageType))
				{
					yield return routine;
				}
			}

			if (BattleManager.Get.GameIsOver)
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// MinionPlayedCount is passed along so AttackData can take the snapshotted board count into
	/// account.
	/// </summary>
	protected override AttackData GetBuffedData(IEnumerable<AttackData> data_table)
	{
		return new AttackData(data_table, MinionPlayedCount);
	}

	protected override AttackData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
	{
		return buff_data.Attack;
	}

	IEnumerable<Routine> PlayImpactEffects(BoardCard opposing_card, List<BoardCard> splash_damage_targets)
	{
		List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

		// A per-data impact override takes precedence over the default impact effect.
		CardEffect attack_card_impact_effect = (CurrentBehaviorData.AttackCardImpactEffectOverride != null ? CurrentBehaviorData.AttackCardImpactEffectOverride : AttackCardImpactEffect);
		
		if (attack_card_impact_effect != null)
		{
			routine_list.Add(CardEffect.InstantiateAndRunEffect(attack_card_impact_effect, ParentCard));
		}

		// The centre splash visual plays on the struck card only when at least one neighbour
		// exists.
		if (splash_damage_targets.Count > 0)
		{
			routine_list.Add(CardEffect.InstantiateAndRunEffect(SplashCardCenterEffect, opposing_card));

			foreach (BoardCard card in splash_damage_targets)
			{
				if (card != null)
				{
					bool is_right = true;

					// Left and right are mirrored by owner. Against a User-owned target a higher
					// index counts as right; against the other side a lower index does.
					if (opposing_card.Owner == PLAYER_TYPE.User)
					{
						is_right = card.BoardCardIndex > opposing_card.BoardCardIndex;
					}
					else
					{
						is_right = card.BoardCardIndex < opposing_card.BoardCardIndex;
					}

					if (is_right)
					{
						routine_list.Add(CardEffect.InstantiateAndRunEffect(SplashCardRightEffect, opposing_card));
					}
					else
					{
						routine_list.Add(CardEffect.InstantiateAndRunEffect(SplashCardLeftEffect, opposing_card));
					}
				}
			}
		}

		yield return new ParallelizedMultiRoutines(routine_list);
	}

	IEnumerable<Routine> ApplySplashDamage(BoardCard opposing_card, IEnumerable<BoardCard> splash_damage_targets)
	{
		List<IEnumerable<Routine>> routine_list = new List<IEnumerable<Routine>>();

		foreach (BoardCard card in splash_damage_targets)
		{
			if (card != null)
			{
				// Each neighbour takes the striker's SplashAttackPoints. It goes through
				// DefendDamage, so taunt, shield and ripost apply per neighbour.
				routine_list.Add(card.Defense.DefendDamage(CurrentBehaviorData.SplashAttackPoints, AttackSplashDamageType, ParentBoardCard));
			}
		}

		yield return new ParallelizedMultiRoutines(routine_list);
	}

	/// <summary>
	/// Returns the living-board neighbours of opposing_card within SplashSize on the board opposite
	/// card's owner, or an empty list when the striker has no splash.
	/// </summary>
	static List<BoardCard> GetSplashDamageTargets(BoardCard card, BoardCard opposing_card)
	{
		if (card.Attack.CurrentBehaviorData.SplashDamage)
		{
			var opposing_board = Board.Get.GetOtherBoardCards(card.Owner);
			IEnumerable<BoardCard> targets = opposing_board.GetNeighbourCards(opposing_card, card.Attack.CurrentBehaviorData.SplashSize, -1);

			return targets.ToList();
		}

		return new List<BoardCard>();
	}
}
