/*
 * Registers the card set's assets with Resources so the game's loaders find them by path. Register
 * runs in a fixed order: damage and handicap types come first, because later behaviours refer to
 * Magic, Splash and Paralyzed through the static fields. Prefabs.Register comes next, because
 * Minion and Equipment read Prefabs.MinionCard and Prefabs.EquipmentCard. Every card passes
 * through Card, which names it, prices it and registers it; Minion then adds stats and event
 * behaviours, and Equipment adds targeting and wrapped behaviours. On, AddBuff, Creator, StatBuff
 * and SlotFreeze build the behaviour and buff objects passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using Ev = CardEventBehaviourType;
using Who = CardEventInstigatorType;
using Mode = CARD_TARGET_MODE;
using Side = CARD_TARGET_BOARD_SIDE;
using Kind = CARD_TARGET_KIND;

// The card set: damage and handicap types, the card prefabs and one CardData a card, registered
// under CardData.GetCardResourceName. card_000..card_011 make the starting deck; card_012..card_024
// come with the reward decks; card_0 is the opponent's placeholder. Between them the cards hold
// every attack, defense and life keyword, every event behaviour (damage, heal, mana, draw, buff:
// stat, handicap, slot freeze), both equipment kinds, a location card, every event, target mode,
// kind and side.
public static class Cards
{
	/// <summary>
	/// Filled by Register and read by the card definitions further down; they stay null until
	/// Register has run.
	/// </summary>
	public static DamageType Physical, Splash, Pierce, AntiHero, Ripost, Taunted, Magic;
	public static HandicapType Paralyzed, Frozen;

	public static void Register()
	{
		// Physical and Magic have no parent, and the other five name Physical as theirs. Only
		// Physical can be taunted or trigger a ripost, and AntiHero is the only type a divine
		// shield cannot absorb.
		Physical = Damage("Physical", null, Color.white, true, true, true);
		Splash = Damage("Splash", Physical, Color.yellow, true, false, false);
		Pierce = Damage("Pierce", Physical, Color.yellow, true, false, false);
		AntiHero = Damage("AntiHero", Physical, Color.red, false, false, false);
		Ripost = Damage("Ripost", Physical, Color.white, true, false, false);
		Taunted = Damage("Taunted", Physical, Color.white, true, false, false);
		Magic = Damage("Magic", null, Color.blue, true, false, false);
		// Neither handicap lets the card attack. Frozen still allows ripost and event effects;
		// Paralyzed blocks both.
		Paralyzed = Handicap("Paralyzed", false, false, false, HintType.Parallized);
		Frozen = Handicap("Frozen", false, true, true, HintType.Freeze);

		// Must come before the first Minion or Equipment call, since those read the card prefabs
		// Prefabs sets up.
		Prefabs.Register();
		// No card art: the portrait the scripts fall back to is a blank placeholder.
		Resources.Register("Textures/Cards/portrait_placeholder", new Texture2D(1, 1));
		// A second one-pixel texture, registered under the placeholder card_0's folder like the
		// portrait above.
		Resources.Register("Cards/Card_0/card_0_fg", new Texture2D(1, 1));

		// The opponent's hand is dealt from this placeholder; the pattern deck decides what it plays.
		Minion(-1, 0, 0, 1, 1);

		// Minion's arguments are id, sex, cost, attack, health. For example, card_000 costs 1
		// mana, has 2 attack and 2 health, and Card gives it a power value of 15 * 1 + 10 = 25.
		Minion(0, 1, 1, 2, 2);
		// Minion returns the BoardCardData, so each keyword flag is set on its data after
		// creation; the hint string only fills TempHints.
		Minion(1, 2, 2, 3, 1, "Initiative").AttackData.Data.Initiative = true;
		// Replaces the blank DefenseData that Minion created with one that has Taunt set.
		Minion(2, 3, 2, 1, 4, "Taunt").DefenseData.Data = new DefenseData { Taunt = true, TauntSize = 1 };
		// On a battlecry, 1 Magic damage goes to a character on the opposite side, picked in
		// Manual target mode.
		Minion(3, 4, 2, 2, 2, null,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 1, DamageType = Magic },
				Ev.Battlecry, Who.OwningCard, Mode.Manual, Side.Opposite, Kind.Characters));
		Minion(4, 5, 3, 2, 3, null,
			On<CardBehaviourEventHealData, EventHealData>(new EventHealData { HealAmount = 3, PlayDefaultAnimation = true },
				Ev.Battlecry, Who.OwningCard, Mode.Random, Side.Owner, Kind.Hero));
		Minion(5, 1, 1, 1, 2, null,
			On<CardBehaviourEventDrawData, EventDrawData>(new EventDrawData { DrawCardCount = 1 },
				Ev.Deathrattle, Who.OwningCard, Mode.Me, Side.Owner, Kind.Hero));
		// The heal runs when this card makes damage. The Ripost flag is set on the returned card's
		// defense data.
		Minion(6, 2, 3, 3, 3, "Ripost",
			On<CardBehaviourEventHealData, EventHealData>(new EventHealData { HealAmount = 1 },
				Ev.MakeDamage, Who.OwningCard, Mode.Me, Side.Owner, Kind.Minions)).DefenseData.Data.Ripost = true;
		Minion(7, 3, 2, 2, 2, "DivineShield").DefenseData.Data.DivineShield = true;
		// Splash needs both the flag and the points, so the card is kept in a local.
		BoardCardData splash = Minion(8, 4, 4, 4, 3, "Splash");
		splash.AttackData.Data.SplashDamage = true;
		splash.AttackData.Data.SplashAttackPoints = 1;
		Minion(9, 5, 4, 3, 4, "Pierce").AttackData.Data.PierceDamage = true;
		// With add false, each behaviour is wrapped to execute on the target: here 2 mana for the
		// owner's hero.
		Equipment(10, 1, 1, Kind.Hero, Side.Owner, false,
			On<CardBehaviourEventAddManaData, EventAddManaData>(new EventAddManaData { ManaAmount = 2 },
				Ev.Instant, Who.OwningCard, Mode.Random, Side.Owner, Kind.Hero));
		Equipment(11, 2, 2, Kind.Characters, Side.Opposite, false,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 3, DamageType = Magic },
				Ev.Instant, Who.OwningCard, Mode.Me, Side.Opposite, Kind.Characters));

		// Any card of the owning player triggers the mana gain at the start of that player's turn.
		Minion(12, 3, 3, 2, 3, "WindFury",
			On<CardBehaviourEventAddManaData, EventAddManaData>(new EventAddManaData { ManaAmount = 1 },
				Ev.BeginPlayerTurn, Who.OwningPlayerAnyCards, Mode.Random, Side.Owner, Kind.Hero)).AttackData.Data.Windfury = true;
		// ChangeMaxMana makes the gain on any card's death raise the maximum. The anti-hero attack
		// needs both the flag and its points.
		BoardCardData anti_hero = Minion(13, 4, 3, 3, 3, "AntiHero",
			On<CardBehaviourEventAddManaData, EventAddManaData>(new EventAddManaData { ManaAmount = 1, ChangeMaxMana = true },
				Ev.CardDie, Who.AnyCards, Mode.Random, Side.Owner, Kind.Hero));
		anti_hero.AttackData.Data.AntiHeroDamage = true;
		anti_hero.AttackData.Data.AntiHeroAttackPoints = 2;
		// Frost trap: freezes the target slot, then paralyzes the minion on it (a Me behaviour sees
		// its sides from its target, which is on its own Owner side). The freeze comes first, since
		// a handicapped target stops the behaviours after it.
		Equipment(14, 5, 2, Kind.MinionAndSlot, Side.Opposite, false,
			AddBuff(SlotFreeze(),
				Ev.Instant, Who.OwningCard, Mode.Me, Side.Owner, Kind.MinionAndSlot),
			AddBuff(Creator<BuffCreatorDataBoardCardHandicap, BuffBoardCardHandicap, BuffDataBoardCardHandicap>(new BuffDataBoardCardHandicap { Handicap = Paralyzed }),
				Ev.Instant, Who.OwningCard, Mode.Me, Side.Owner, Kind.MinionAndSlot)).TempHints = new[] { "Parallized", "Freeze" };
		// Before this minion attacks, 1 Magic damage goes to the minion in front on the opposite
		// side.
		Minion(15, 1, 3, 3, 2, null,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 1, DamageType = Magic },
				Ev.BeforeMinionAttack, Who.OwningCard, Mode.Front, Side.Opposite, Kind.Minions));
		// When damaged, it buffs itself by +1 attack and 0 health for 2 turns, removed on
		// BattlePhaseEnd.
		BoardCardData shielded = Minion(16, 2, 3, 1, 5, null,
			AddBuff(StatBuff(1, 0, 2, Ev.BattlePhaseEnd),
				Ev.Damaged, Who.OwningCard, Mode.Me, Side.Owner, Kind.Minions));
		shielded.LifeData.Data.MaxShield = 2;
		// DamageReduction has only a copy constructor: made blank as a deserializer would.
		LifeData.DamageReduction reduction = (LifeData.DamageReduction)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LifeData.DamageReduction));
		// Pairs Physical with a reduction amount of 1 in the table of the LifeData that Minion
		// created.
		reduction.DamageType = Physical;
		reduction.ReductionAmount = 1;
		shielded.LifeData.Data.DamageReductionTable.Add(reduction);
		// At the end of its owner's turn, heals the adjacent minions on its own side by 1.
		Minion(17, 3, 3, 2, 4, null,
			On<CardBehaviourEventHealData, EventHealData>(new EventHealData { HealAmount = 1 },
				Ev.EndPlayerTurn, Who.OwningPlayerAnyCards, Mode.Adjacent, Side.Owner, Kind.Minions));
		// After attacking, 1 Splash damage goes to the minions adjacent to the one in front.
		Minion(18, 4, 5, 4, 4, null,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 1, DamageType = Splash },
				Ev.AfterMinionAttack, Who.OwningCard, Mode.AdjacentToFront, Side.Opposite, Kind.Minions));
		// When another minion of its owner is summoned, a random own minion other than itself gets
		// +1/+1, removed at the end of the player's turn.
		Minion(19, 5, 4, 3, 3, null,
			AddBuff(StatBuff(1, 1, 1, Ev.EndPlayerTurn),
				Ev.AnotherCardIsSummoned, Who.OwningPlayerAnyCards, Mode.Random, Side.Owner, Kind.MinionsExceptMe));
		// Targets minions on either side; MustDestroy is set along with the 1 Magic damage.
		Equipment(20, 1, 5, Kind.Minions, Side.All, false,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 1, DamageType = Magic, MustDestroy = true },
				Ev.Instant, Who.OwningCard, Mode.Me, Side.All, Kind.Minions));
		// Triggered when an owning player's card is healed. The additional value adds 1 damage
		// against targets of CARD_TARGET_TYPE.Type01.
		Minion(21, 2, 3, 2, 3, null,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData
				{
					DamageAmount = 1, DamageType = Magic,
					AdditionalValue = new CardTargetTypeAdditionalValue { HasAdditionalValue = true, SpecificTargetType = CARD_TARGET_TYPE.Type01, AdditionalAmount = 1 }
				},
				Ev.IsHealed, Who.OwningPlayerAnyCards, Mode.Random, Side.Opposite, Kind.CharactersExceptMe));
		// With add true, the behaviour is given to the target minion, which then deals 1 Magic
		// damage to the opposite hero at each BattlePhaseEnd.
		Equipment(22, 3, 2, Kind.Minions, Side.Owner, true,
			On<CardBehaviourEventDamageData, EventDamageData>(new EventDamageData { DamageAmount = 1, DamageType = Magic },
				Ev.BattlePhaseEnd, Who.AnyCards, Mode.Random, Side.Opposite, Kind.Hero));
		// Draws card_014, the frost trap defined above, when an enemy is frozen. Its battlecry
		// freezes a random empty slot on the opposite side.
		Minion(23, 4, 4, 3, 3, null,
			On<CardBehaviourEventDrawData, EventDrawData>(new EventDrawData { DrawCardCount = 1, DrawSpecificCard = true, SpecificCardName = "card_014" },
				Ev.EnemyIsFrozen, Who.OpponentAnyCards, Mode.Me, Side.Owner, Kind.Hero),
			AddBuff(SlotFreeze(),
				Ev.Battlecry, Who.OwningCard, Mode.Random, Side.Opposite, Kind.EmptySlot));
		// A location: it stays on the board's location slot and heals its owner's hero each turn.
		Equipment(24, 3, 2, Kind.Hero, Side.Owner, true,
			On<CardBehaviourEventHealData, EventHealData>(new EventHealData { HealAmount = 1 },
				Ev.BeginPlayerTurn, Who.SelfPlayer, Mode.Random, Side.Owner, Kind.Hero)).IsLocation = true;
	}

	/// <summary>
	/// Links each type to its parent, sets its colour and rule flags, and registers it under
	/// "DamageTypes/" plus its name.
	/// </summary>
	static DamageType Damage(string name, DamageType parent, Color color, bool divine_shield, bool taunt, bool ripost)
	{
		DamageType type = ScriptableObject.CreateInstance<DamageType>();
		type.name = name;
		type.ParentDamageType = parent;
		type.EffectTextColor = color;
		type.CanBeAbsorbedByDivineShield = divine_shield;
		type.CanBeTaunted = taunt;
		type.CanTriggerRipost = ripost;
		Resources.Register("DamageTypes/" + name, type);
		return type;
	}

	/// <summary>
	/// The three flags are what the handicapped card may still do; it is registered under
	/// "HandicapTypes/".
	/// </summary>
	static HandicapType Handicap(string name, bool attack, bool ripost, bool events, HintType hint)
	{
		HandicapType type = ScriptableObject.CreateInstance<HandicapType>();
		type.name = name;
		type.CanAttack = attack;
		type.CanRipost = ripost;
		type.CanTriggerEventEffects = events;
		type.HintType = hint;
		Resources.Register("HandicapTypes/" + name, type);
		return type;
	}

	/// <summary>
	/// Creates the ScriptableObject wrapper of type T around a plain data object.
	/// </summary>
	static T Behaviour<T, D>(D data) where T : CardBehaviourData<D> where D : CardBehaviourDataType
	{
		T behaviour = ScriptableObject.CreateInstance<T>();
		behaviour.Data = data;
		return behaviour;
	}

	/// <summary>
	/// Writes the event, instigator and target fields into the given data object itself, then wraps
	/// it. Each call site passes a new data object.
	/// </summary>
	static T On<T, D>(D data, Ev event_type, Who instigator, Mode mode, Side side, Kind kind) where T : CardBehaviourData<D> where D : BehaviourEventData
	{
		data.Event = event_type;
		data.EventInstigatorOwnership = instigator;
		data.TargetMode = mode;
		data.TargetBoardSide = side;
		data.TargetKind = kind;
		return Behaviour<T, D>(data);
	}

	/// <summary>
	/// The EventAddBuffData stays blank apart from the event fields; the buff comes from the
	/// creator attached afterwards.
	/// </summary>
	static CardBehaviourEventAddBuffData AddBuff(BuffCreatorData creator, Ev event_type, Who instigator, Mode mode, Side side, Kind kind)
	{
		CardBehaviourEventAddBuffData behaviour = On<CardBehaviourEventAddBuffData, EventAddBuffData>(new EventAddBuffData(), event_type, instigator, mode, side, kind);
		behaviour.BuffCreatorData = creator;
		return behaviour;
	}

	/// <summary>
	/// The generic constraints tie the creator type C to its buff B and data D, so a mismatched
	/// trio does not compile.
	/// </summary>
	static C Creator<C, B, D>(D data) where C : BuffCreatorData<B, D> where B : Buff<D> where D : BuffData
	{
		C creator = ScriptableObject.CreateInstance<C>();
		creator.Data = data;
		return creator;
	}

	// Attack and health points for some turns of the holder's owner (or battle phases).
	static BuffCreatorData StatBuff(int attack, int health, int turns, Ev unapply)
	{
		// Defense and Mana are blank instances. Only the attack points, max health, turn count and
		// unapply event carry values.
		return Creator<BuffCreatorDataBoardCardAttribute, BuffBoardCardAttribute, BuffDataBoardCardAttribute>(new BuffDataBoardCardAttribute
			{
				Attack = new AttackData { AttackPoints = attack }, Defense = new DefenseData(), Life = new LifeData { MaxHealth = health }, Mana = new ManaData(),
				TurnCount = turns, UnapplyEvent = unapply
			});
	}

	// Until the end of the slot owner's next turn.
	static BuffCreatorData SlotFreeze()
	{
		// Only the unapply event is set on the slot buff data.
		return Creator<BuffCreatorDataFreezeSlot, BuffFreezeSlot, BuffDataSlot>(new BuffDataSlot { UnapplyEvent = Ev.EndPlayerTurn });
	}

	/// <summary>
	/// Shared by Minion and Equipment; registration happens here, before those add their own
	/// fields.
	/// </summary>
	static T Card<T>(int id, int sex, int cost, Card prefab) where T : CardData
	{
		T card = ScriptableObject.CreateInstance<T>();
		// Id -1 is the placeholder card_0.
		card.name = card.Name = id < 0 ? "card_0" : string.Format("card_{0:000}", id);
		card.Sex = (CARD_SEX)sex;
		// Power grows with cost and is capped: cost 1 gives 25, cost 5 gives 85, and cost 7 gives
		// 115, capped to 100.
		card.PowerValue = Mathf.Min(100, 15 * cost + 10);
		card.ManaData = Behaviour<CardBehaviourManaData, ManaData>(new ManaData { ManaCost = cost });
		card.CardPrefab = prefab;
		Resources.Register(CardData.GetCardResourceName(card.name), card);
		return card;
	}

	static BoardCardData Minion(int id, int sex, int cost, int attack, int health, string hint = null, params CardBehaviourData[] events)
	{
		// Attack, defense and life behaviours are always created, so later lines can set flags on
		// them without null checks.
		BoardCardData card = Card<BoardCardData>(id, sex, cost, Prefabs.MinionCard);
		card.AttackData = Behaviour<CardBehaviourAttackData, AttackData>(new AttackData { AttackPoints = attack });
		card.DefenseData = Behaviour<CardBehaviourDefenseData, DefenseData>(new DefenseData());
		card.LifeData = Behaviour<CardBehaviourLifeData, LifeData>(new LifeData { MaxHealth = health });
		// Copies the params array; a minion with no behaviours gets an empty list.
		card.EventBehaviours = new List<CardBehaviourData>(events);
		// An empty array rather than null when there is no hint.
		card.TempHints = hint != null ? new[] { hint } : new string[0];
		return card;
	}

	// An equipment card runs its instant behaviours on the target one after another, or (add) gives
	// them to a board card.
	static EquipmentCardData Equipment(int id, int sex, int cost, Kind kind, Side side, bool add, params CardBehaviourData[] behaviours)
	{
		// The card's own target kind and side are set here, apart from those inside each
		// behaviour.
		EquipmentCardData card = Card<EquipmentCardData>(id, sex, cost, Prefabs.EquipmentCard);
		card.TargetKind = kind;
		card.TargetBoardSide = side;
		foreach (CardBehaviourData behaviour in behaviours)
		{
			// One wrapper per behaviour, kept in the given order: AddBehaviour when add is set,
			// else ExecuteBehaviour.
			EquipmentCardBehaviourDataWithBehaviour data = add
				? (EquipmentCardBehaviourDataWithBehaviour)ScriptableObject.CreateInstance<EquipmentCardBehaviourDataAddBehaviour>()
				: ScriptableObject.CreateInstance<EquipmentCardBehaviourDataExecuteBehaviour>();
			data.BehaviourData = behaviour;
			card.BehaviourDataTable.Add(data);
		}
		return card;
	}
}
