using FluffyUnderware.Curvy;
using UnityEngine;

// The battle prefabs the editor would hold (cards, card meshes, slots, hand spline, effects),
// built in code as assets (Engine.NewPrefab) in their plainest form: the children and components
// the scripts look up, blank meshes, and no art.
public static class Prefabs
{
	public static BoardCard MinionCard;
	public static EquipmentCard EquipmentCard;
	public static BoardCardSlot Slot;
	public static HandSpline HandSpline;
	public static CardEffectHint EffectHint;

	// Board row: the slot box and the flat board card lie in the x/z plane, seen from above.
	static readonly Vector3 BoardCardSize = new Vector3(1.4f, 0.2f, 1.9f);

	public static void Register()
	{
		CardMeshHand hand_mesh = HandMesh();
		CardMeshBoard board_mesh = BoardMesh();

		GameObject minion = Engine.NewPrefab("MinionCard");
		MinionCard = Build.Add<BoardCard>(minion);
		MinionCard.CardMeshHandTemplate = hand_mesh;
		MinionCard.CardMeshBoardTemplate = board_mesh;

		BoardCardBehaviourAttack attack = Build.Add<BoardCardBehaviourAttack>(minion);
		attack.AttackDamageType = Cards.Physical;
		attack.AttackAntiHeroDamageType = Cards.AntiHero;
		attack.AttackSplashDamageType = Cards.Splash;
		attack.AttackPierceDamageType = Cards.Pierce;
		attack.AttackTrampleDamageType = Cards.Physical;
		attack.AttackBuffEffect = TextEffect("AttackBuffEffect", "Text");

		BoardCardBehaviourDefense defense = Build.Add<BoardCardBehaviourDefense>(minion);
		defense.RipostDamageType = Cards.Ripost;
		defense.TauntedDamageType = Cards.Taunted;

		BoardCardBehaviourLife life = Build.Add<BoardCardBehaviourLife>(minion);
		// BoardCardBehaviourLife finds a running damage number by these names.
		life.DamageTakenEffect = TextEffect("CardDamageTakenEffect", "Dmg_FX_Text");
		life.HealEffect = TextEffect("CardHealEffect", "Text");
		life.HealthBuffEffect = TextEffect("HealthBuffEffect", "Text");

		// Card.Awake needs the mana behaviour on the card object before the card itself.
		GameObject equipment = Engine.NewPrefab("EquipmentCard");
		Build.Add<BoardCardBehaviourMana>(equipment);
		EquipmentCard = Build.Add<EquipmentCard>(equipment);
		EquipmentCard.CardMeshHandTemplate = hand_mesh;

		Slot = BuildSlot();
		HandSpline = BuildHandSpline();

		GameObject hint = Engine.NewPrefab("CardEffectHint");
		EffectHint = Build.Add<CardEffectHint>(hint);
		EffectHint.PlaneGameObject = Mesh(hint, "Plane").gameObject;
		EffectHint.TextMesh = Build.Text3D(hint, "Text");
	}

	// A renderer with its own material, so material and sharedMaterial are never empty.
	public static MeshRenderer Mesh(GameObject parent, string name)
	{
		MeshRenderer renderer = Build.Add<MeshRenderer>(Build.Child(parent, name));
		renderer.sharedMaterial = new Material(Shader.Find("Standard"));
		return renderer;
	}

	// An effect that shows its number for half a second, then destroys itself.
	public static CardEffect TextEffect(string name, string text_name)
	{
		GameObject go = Engine.NewPrefab(name);
		CardEffectWait effect = Build.Add<CardEffectWait>(go);
		effect.WaitTime = 0.5f;
		Build.Text3D(go, text_name);
		return effect;
	}

	static CardMeshHand HandMesh()
	{
		GameObject go = Engine.NewPrefab("CardMeshHand");
		// A cube, so the hand card is hit from above whatever way the spline turns it.
		Build.Box(go, new Vector3(1.2f, 1.2f, 1.2f));
		CardMeshHand mesh = Build.Add<CardMeshHand>(go);
		MeshRenderer card_base = Mesh(go, "CardBase");
		Mesh(card_base.gameObject, "CARD_HAND_Frame");
		Mesh(card_base.gameObject, "CARD_EQUIPMENT_Frame");
		Mesh(card_base.gameObject, "CARD_HAND_PLAYABLE_EFFECT");
		return mesh;
	}

	static CardMeshBoard BoardMesh()
	{
		// BoardCard finds the buff roots under "CardMeshBoardFlat(Clone)".
		GameObject go = Engine.NewPrefab("CardMeshBoardFlat");
		Build.Box(go, BoardCardSize).center = new Vector3(0, 0.3f, 0);
		CardMeshBoard mesh = Build.Add<CardMeshBoard>(go);
		MeshRenderer card_base = Mesh(go, "CardBase");
		Mesh(card_base.gameObject, "CARD_BOARD_Frame");
		Mesh(card_base.gameObject, "CARD_BOARD_TAUNT_Frame");
		Build.Child(card_base.gameObject, "AttackBuffRoot");
		Build.Child(card_base.gameObject, "HealBuffRoot");
		return mesh;
	}

	static BoardCardSlot BuildSlot()
	{
		GameObject go = Engine.NewPrefab("BoardCardSlot");
		Build.Box(go, new Vector3(1.6f, 0.2f, 2.1f));
		BoardCardSlot slot = Build.Add<BoardCardSlot>(go);
		Mesh(go, "CARD_HAND_SLOT");

		GameObject indicator = Build.Child(go, "CardSlotSkeleton");
		Build.Add<Animator>(indicator);
		Mesh(Build.Child(Build.Child(indicator, "Root_bone"), "Card_anim_bone"), "Indicator");

		GameObject skeleton = Build.Child(go, "CardSkeleton");
		// The clip events of the slot's summon and attack animations.
		Animator animator = Build.Add<Animator>(skeleton);
		animator.AddEvent("CardIsSummoned", 0.3f, "EndSummon");
		foreach (string attack in new[] { "CardIsAttacking", "CardIsAttackingPlayer" })
		{
			animator.AddEvent(attack, 0.3f, "EndAttack");
			animator.AddEvent(attack, 0.5f, "StartIdle");
		}
		Build.Add<BoardCardSlotAnimator>(skeleton);
		Build.Child(Build.Child(skeleton, "Root_bone"), "Card_anim_bone");

		slot.LockedSlotSpriteRenderer = Build.Add<SpriteRenderer>(Build.Child(go, "LockedSprite"));
		return slot;
	}

	static HandSpline BuildHandSpline()
	{
		// A straight spline along x; HandSpline raises each point by ControlPointElevation in z.
		GameObject curve = Engine.NewPrefab("HandCurve");
		Build.Add<CurvySpline>(curve);
		for (int i = 0; i < 5; i++)
		{
			GameObject point = Build.Child(curve, "CP" + i);
			Build.Add<CurvySplineSegment>(point);
			point.transform.localPosition = new Vector3(-7.0f + 3.5f * i, 0, 0);
		}

		GameObject go = Engine.NewPrefab("HandSpline");
		HandSpline spline = Build.Add<HandSpline>(go);
		spline.SplineTemplate = curve.GetComponent<CurvySpline>();
		spline.SplineFollowerTemplate = Build.Add<HandSplineFollower>(Engine.NewPrefab("HandSplineFollower"));
		spline.CardsControlPoints = new HandSpline.ControlPoints { LowerIndex = 0, UpperIndex = 4, ClampPercent = 0.1f };
		Build.Child(go, "SplineTransform");
		return spline;
	}
}
