/*
 * Holds a card's attack points and keyword flags with their effect overrides, and merges a
 * sequence of such records into one. The merged object then supplies the keyword hints, the
 * description text and the validation message declared by CardBehaviourDataType.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AttackData : CardBehaviourDataType
{
	public bool AttackMustBeSet = false;
	public bool ItMustMultiplyPointsPerMinionCount = false;

	public int AttackPoints;
	public CardEffect AttackCardImpactEffectOverride;
	public CardEffect AttackPlayerEffectOverride;

	[Header("AntiHero")]
	public bool AntiHeroDamage;
	public int AntiHeroAttackPoints;
	public CardEffect AntiHeroEffectOverride;

	[Header("Initiative")]
	public bool Initiative;
	public CardEffect InitiativeEffectOverride;

	[Header("Splash")]
	public bool SplashDamage;
	public int SplashAttackPoints;
	public int SplashSize = 1;
	public CardEffect SplashEffectOverride;

	[Header("Pierce")]
	public bool PierceDamage;
	public CardEffect PierceEffectOverride;

	[Header("Windfury")]
	public bool Windfury;
	public CardEffect WindfuryEffectOverride;

	// save base attack value to build description
	public int BaseAttack;

	public AttackData() { }
	/// <summary>
	/// Merges data_table in order: each entry either replaces AttackPoints (AttackMustBeSet) or
	/// adds to it, scaled by minion_played_count when that entry's own multiply flag is set.
	/// Example with a count of 4: entries of 3 (add) then 2 (add, multiply) give 3 + 8 = 11, and a
	/// third entry of 5 with AttackMustBeSet makes it 5. An empty table leaves every field at its
	/// default.
	/// </summary>
	public AttackData(IEnumerable<AttackData> data_table, int minion_played_count)
	{
		bool first = false;

		int multiplier;
		if (ItMustMultiplyPointsPerMinionCount)
		{
			multiplier = minion_played_count;
		}
		else
		{
			multiplier = 1;
		}

		AttackPoints *= multiplier;

		foreach (var data in data_table)
		{
			if (!first)
			{
				first = true;
				// BaseAttack keeps the first entry's raw points, before any multiplier or merging.
				BaseAttack = data.AttackPoints;
			}

			if(data.ItMustMultiplyPointsPerMinionCount)
			{
				multiplier = minion_played_count;
			}
			else
			{
				multiplier = 1;
			}

			if(data.AttackMustBeSet)
			{
				AttackPoints = multiplier * data.AttackPoints  ;
			}
			else
			{
				AttackPoints += multiplier * data.AttackPoints;
				// The total is clamped at zero after each additive step only, so a negative entry
				// cannot push it below zero; a set entry is not clamped.
				AttackPoints = Mathf.Max(AttackPoints, 0);
			}

			// AntiHero and Splash points are plain sums and are never multiplied by the minion
			// count.
			AntiHeroAttackPoints += data.AntiHeroAttackPoints;
			SplashAttackPoints += data.SplashAttackPoints;

			// Keywords are OR-ed, so any entry that enables one keeps it on; SplashSize, by
			// contrast, takes the last entry's value.
			AntiHeroDamage |= data.AntiHeroDamage;
			Initiative |= data.Initiative;
			SplashDamage |= data.SplashDamage;
			SplashSize = data.SplashSize;
			PierceDamage |= data.PierceDamage;
			Windfury |= data.Windfury;

			// Each override comes from the last entry, even when that entry's override is null.
			AttackCardImpactEffectOverride = data.AttackCardImpactEffectOverride;
			AttackPlayerEffectOverride = data.AttackPlayerEffectOverride;
			AntiHeroEffectOverride = data.AntiHeroEffectOverride;
			InitiativeEffectOverride = data.InitiativeEffectOverride;
			SplashEffectOverride = data.SplashEffectOverride;
			PierceEffectOverride = data.PierceEffectOverride;
			WindfuryEffectOverride = data.WindfuryEffectOverride;
		}
	}

	public override void FillDescriptionHintTable(List<HintType> hint_table)
	{
		if(Initiative)
		{
			hint_table.Add(HintType.Initiative);
		}

		if(SplashDamage)
		{
			hint_table.Add(HintType.Splash);
		}

		if(PierceDamage)
		{
			hint_table.Add(HintType.Pierce);
		}

		if(Windfury)
		{
			hint_table.Add(HintType.WindFury);
		}

		if(AntiHeroDamage)
		{
			hint_table.Add(HintType.AntiHero);
		}
	}

	/// <summary>
	/// The DMG line only appears in the full description. Each keyword is appended only if its flag
	/// is set, prefixed by the delimiter when the text so far is non-empty and does not end with it.
	/// </summary>
	public override string GetDescription(CardDescriptionBuilder.Formatter formatter, bool full_description)
	{
		string description = string.Empty;

		if(full_description)
		{
			// AddBuffedAttributeToDescription ends its text with the delimiter, so the keyword
			// that follows gets no second one; an AttackPoints of 0 writes nothing.
			description += AddBuffedAttributeToDescription(AttackPoints, "DMG", formatter);
		}

		description += AddToDescription(description, formatter.Bold("Initiative"), Initiative, formatter);
		description += AddToDescription(description, formatter.Bold("AntiHero") + " : " + AntiHeroAttackPoints.ToString(), AntiHeroDamage, formatter);
		description += AddToDescription(description, formatter.Bold("Splash") + " : " + SplashAttackPoints.ToString(), SplashDamage, formatter);
		description += AddToDescription(description, formatter.Bold("Pierce"), PierceDamage, formatter);
		description += AddToDescription(description, formatter.Bold("WindFury"), Windfury, formatter);

		return description;
	}

	public override string GetDataValidationMessage()
	{
		if(AntiHeroDamage && AntiHeroAttackPoints == 0)
		{
			return "AntiHeroDamage is active but AntiHeroDamagePoints equals 0";
		}
		if(SplashDamage && SplashAttackPoints == 0)
		{
			return "SplashDamage is active but SplashDamagePoints equals 0";
		}
		return string.Empty;
	}
}
