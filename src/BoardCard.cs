/*
 * Turns a card into a minion. It gathers the attack, defense, life and mana behaviour components
 * and forwards the description, hint, texture-mesh and refresh calls to each of them. Initialize
 * gives each behaviour its data and attaches the event behaviour components before the executor
 * lists are rebuilt. Buffs are kept in BuffTable, and adding or removing one makes every behaviour
 * recompute its buffed values; adding one also shows a floating number over the card. Entering the
 * board deducts the card's mana cost from its owner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SynoNix;
using UnityEngine;

/// <summary>
/// The four required components are fetched in Awake. Mana is fetched by the base class, not here.
/// </summary>
[RequireComponent(typeof(BoardCardBehaviourAttack))]
[RequireComponent(typeof(BoardCardBehaviourDefense))]
[RequireComponent(typeof(BoardCardBehaviourLife))]
[RequireComponent(typeof(BoardCardBehaviourMana))]
public class BoardCard : Card, IBuffHolder, IEventPropagator
{
    [Header("Templates")]
    public CardMeshBoard CardMeshBoardTemplate;

    [Header("Effects")]
    public CardEffect InvocationEffect;
    public CardEffect HighlightStartEffect;
    public CardEffect HighlightEndEffect;

    /// <summary>
    /// AddBuff caches these lazily from a fixed path under the board mesh. They stay null until a
    /// buff of that kind is first shown, and the lookup is retried while it finds nothing.
    /// </summary>
    private Transform AttackBuffEffectRoot;
    private Transform HealBuffEffectRoot;

    /// <summary>
    /// The first DeathRattleRoutine enumeration sets this, and nothing here clears it. So
    /// deathrattle propagation runs at most once per card instance.
    /// </summary>
    private bool ItIsInDeathRoutine;

    /// <summary>
    /// The hover preview reads this index to place itself. Indices above 2 put the preview on the
    /// other side of the card.
    /// </summary>
    public int BoardCardIndex { get; set; }
    public HandicapType Handicap { get; set; }

    public BoardCardBehaviourAttack Attack { get; private set; }
    public BoardCardBehaviourDefense Defense { get; private set; }
    public BoardCardBehaviourLife Life { get; private set; }
    
    public List<BuffDataBoardCardAttribute> BuffTable { get; private set; }

    public override CardMeshVisibleFlags CardMeshVisibleFlag
    {
        get
        {
            return CardMeshVisibleFlags.BoardCard;
        }
    }
    public override CARD_TYPE Type { get { return CARD_TYPE.Minion; } }

    public override void Awake()
    {
        base.Awake();

        Attack = GetComponent<BoardCardBehaviourAttack>();
        Defense = GetComponent<BoardCardBehaviourDefense>();
        Life = GetComponent<BoardCardBehaviourLife>();

        BuffTable = new List<BuffDataBoardCardAttribute>();
    }

    /// <summary>
    /// This is a lazy iterator, so nothing runs until it is enumerated. Only the first enumeration
    /// propagates the Deathrattle event through the board; later ones yield no routines.
    /// </summary>
    public IEnumerable<Routine> DeathRattleRoutine()
    {
        if (!ItIsInDeathRoutine)
        {
            ItIsInDeathRoutine = true;

            foreach (var routine in Board.Get.PropagateEvent(CardEventBehaviourType.Deathrattle, this, true))
            {
                yield return routine;
            }
        }
    }

    /// <summary>
    /// The buff is stored and attributes are recomputed before any effect is shown. The amount
    /// shown is the raw points or, when the multiply flag is set, the points times that behaviour's
    /// MinionPlayedCount: AttackPoints 2 with 3 minions played shows +6. Only positive attack or
    /// max-health values produce an effect.
    /// </summary>
    public void AddBuff(BuffDataBoardCardAttribute buff_data)
    {
        BuffTable.Add(buff_data);
        RefreshAttributes();

        int points;

        if (BuffTable.Count > 0)
        {
            if (buff_data.Attack.AttackPoints > 0)
            {
                if (buff_data.Attack.ItMustMultiplyPointsPerMinionCount)
                {
                    points = buff_data.Attack.AttackPoints * Attack.MinionPlayedCount;
                }
                else
                {
                    points = buff_data.Attack.AttackPoints;
                }

                if (points != 0)
                {
                    if (AttackBuffEffectRoot == null)
                    {
                        AttackBuffEffectRoot = transform.Find("CardMeshBoardFlat(Clone)/CardBase/AttackBuffRoot");
                    }

                    StartBuffEffect(AttackBuffEffectRoot, Attack.AttackBuffEffect, points);
                }
            }

            if (buff_data.Life.MaxHealth > 0)        
            {
                if (buff_data.Life.ItMustMultiplyPointsPerMinionCount)
                {
                    points = buff_data.Life.MaxHealth * Life.MinionPlayedCount;
                }
                else
                {
                    points = buff_data.Life.MaxHealth;
                }

                if (points != 0)
                {
                    if (HealBuffEffectRoot == null)
                    {
                        HealBuffEffectRoot = transform.Find("CardMeshBoardFlat(Clone)/CardBase/HealBuffRoot");
                    }

                    StartBuffEffect(HealBuffEffectRoot, Life.HealthBuffEffect, points);
                }
            }
        }
    }

    public PLAYER_TYPE GetOwner()
    { return Owner; }

    public void RemoveBuff(BuffDataBoardCardAttribute buff_data)
    {
        if (BuffTable.Contains(buff_data))
        {
            BuffTable.Remove(buff_data);
            RefreshAttributes();
        }
    }

    /// <summary>
    /// Texture regeneration is deferred, and it is only requested in play mode because the base
    /// class also runs in the editor.
    /// </summary>
    public void RefreshAttributes()
    {
        Attack.RefreshCurrentBuffedData();
        Defense.RefreshCurrentBuffedData();
        Life.RefreshCurrentBuffedData();
        Mana.RefreshCurrentBuffedData();

        if (Application.isPlaying)
        {
            TextureGenerator.Get.GenerateCardTexturesDeferred(this);
        }
    }

    public override void FillDescriptionBuilder(CardDescriptionBuilder builder)
    {
        builder.AppendBehaviour(Attack);
        builder.AppendBehaviour(Defense);
        builder.AppendBehaviour(Life);
        builder.AppendBehaviour(Mana);

        base.FillDescriptionBuilder(builder);
    }

    public override void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
    {
        base.InitializeGeneratorCardMesh(card_mesh);

        Attack.InitializeGeneratorCardMesh(card_mesh);
        Defense.InitializeGeneratorCardMesh(card_mesh);
        Life.InitializeGeneratorCardMesh(card_mesh);
        Mana.InitializeGeneratorCardMesh(card_mesh);
    }

    /// <summary>
    /// card_data must be a BoardCardData, since the as cast gives null otherwise and the first
    /// SetData throws. Event behaviour components are added before ReloadEventExecutors so that the
    /// rebuilt lists include them. base.Initialize has already set up Mana.
    /// </summary>
    public override void Initialize(CardData card_data)
    {
        base.Initialize(card_data);

        var board_card_data = card_data as BoardCardData;

        Attack.SetData(board_card_data.AttackData);
        Attack.Initialize(this);

        Defense.SetData(board_card_data.DefenseData);
        Defense.Initialize(this);

        Life.SetData(board_card_data.LifeData);
        Life.Initialize(this);

        foreach (CardBehaviourData behaviour_data in board_card_data.EventBehaviours)
        {
            behaviour_data.AddComponentToCard(this);
        }

        ReloadEventExecutors();
    }

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    {
        base.FillDescriptionHintTable(hint_table);

        Attack.FillDescriptionHintTable(hint_table);
        Defense.FillDescriptionHintTable(hint_table);
        Life.FillDescriptionHintTable(hint_table);
        Mana.FillDescriptionHintTable(hint_table);
    }

    /// <summary>
    /// Every location except Board gets the hand mesh, Deck included. The base version throws
    /// outside hand locations instead.
    /// </summary>
    protected override CardMeshFlat InstantiateCardMesh()
    {
        if (Location == CARD_LOCATION.Board)
        {
            return Instantiate(CardMeshBoardTemplate);
        }

        return Instantiate(CardMeshHandTemplate);
    }

    /// <summary>
    /// This runs when Location becomes Board. Setup and refresh come first, so UseMana reads
    /// Mana.CurrentMana after it has been refreshed with the current buffs.
    /// </summary>
    protected override void OnInvocationInternal()
    {
        Attack.SetupOnFirstInvocation();
        Life.SetupOnFirstInvocation();

        RefreshAttributes();

        BattleManager.Get.GetPlayerInfos(Owner).UseMana(Mana.CurrentMana);
    }

    public bool CanAttack()
    {
        // A Parallized handicap is the only condition here that blocks an attack.
        if (Handicap != null && Handicap.HintType == HintType.Parallized)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The checks run in order, so a full board reports the slot error even when mana is also
    /// short. error_message receives a localization key, not display text.
    /// </summary>
    public override bool CanBeInvoked(ref string error_message)
    {
        if (Board.Get.GetBoardCards(Owner).HasFreeSlot == false)
        {
            error_message = "UCG.Error_Invocation_NoFreeSlotOnBoard";
            return false;
        }

        if (BattleManager.Get.GetPlayerInfos(Owner).CurrentMana < Mana.CurrentMana)
        {
            error_message = "UCG.Error_Invocation_NotEnoughManaPoints";
            return false;
        }

        return true;
    }

    /// <summary>
    /// If the root already holds a text from an earlier buff effect, the new amount is added to
    /// that string through Board.AddToString and no second effect is spawned. Otherwise a new
    /// effect is parented at the root's origin and shows +N for positive values or the plain number
    /// otherwise. Its run is started on the shared coroutine helper.
    /// </summary>
    private void StartBuffEffect(Transform root_transform, CardEffect effect_prefab, int value_to_display)
    {
        var text = root_transform.GetComponentInChildren<TMPro.TextMeshPro>();
        if (text != null)
        {
            string number_to_display = text.text;
            number_to_display = Board.Get.AddToString(number_to_display, value_to_display, true);
            text.text = number_to_display;
        }
        else
        {
            var buff_effect = CardEffect.InstantiateEffect(effect_prefab, this);
            text = buff_effect.GetComponentInChildren<TMPro.TextMeshPro>();

            buff_effect.transform.parent = root_transform;
            buff_effect.transform.localPosition = Vector3.zero;

            if (value_to_display > 0)
            {
                text.text = "+" + value_to_display;
            }
            else
            {
                text.text = value_to_display.ToString();
            }

            CoroutineHelper.Get.BeginExecute(CardEffect.RunEffect(buff_effect));
        }        
    }
}
