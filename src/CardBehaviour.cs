/*
 * Base for card components that read their values from authored data and buffs. The non-generic
 * class links a component to its Card and sets ParentBoardCard when that card is a BoardCard. It
 * resolves the owner's and opponent's board cards and player infos from the card's Owner, or from
 * HeroPlayerType when there is no board card. The generic class keeps Data and rebuilds
 * CurrentBehaviorData by merging it with the parent's buffs; subclasses plug in through
 * GetDataFromBuff, GetBuffedData, InitializeInternal and PostRefreshBuffedData.
 */
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Card))]
public abstract class CardBehaviour : MonoBehaviour, ICardDescriptor
{
    public delegate void OnValueChanged(int new_value);

    private Card parentCard = null;
    private PLAYER_TYPE heroPlayerType;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        return string.Empty;
    }

    protected TMPro.TextMeshPro GetTextMesh(CardMesh card_mesh, string child_name)
    {
        // A missing child, or a child without a TextMeshPro, throws instead of returning null.
        Transform tr = card_mesh.transform.Find(child_name);

        if (tr == null)
        {
            throw new System.InvalidOperationException("Missing TextMesh child with name : " + child_name);
        }

        TMPro.TextMeshPro text = tr.GetComponent<TMPro.TextMeshPro>();
        if (text == null)
        {
            throw new System.InvalidOperationException("No component of type TextMeshPro on the child : " + child_name);
        }

        return text;
    }

    public virtual void FillDescriptionHintTable(List<HintType> hint_table)
    {
    }

    public virtual void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
    {
    }

    protected Card ParentCard
    {
        get { return parentCard; }
        // ParentBoardCard is derived here, so it is null whenever the card is not a BoardCard.
        set
        {
            parentCard = value;
            if (parentCard == null)
            {
                ParentBoardCard = null;
            }
            else
            {
                ParentBoardCard = parentCard as BoardCard;
            }
        }
    }

    protected BoardCardSlot LinkedBoardSlot { get; set; }

    public PLAYER_TYPE HeroPlayerType
    {
        get { return heroPlayerType; }
        set
        {
            heroPlayerType = value;
        }
    }

    protected BoardCard ParentBoardCard { get; private set; }

    protected BoardCards OwnerBoardCards
    {
        get {
            // A board card answers by its Owner; without one, the type stored by
            // SetupHeroPlayerType decides.
            if (ParentBoardCard != null)
            {
                return Board.Get.GetBoardCards(ParentBoardCard.Owner);
            }
            return Board.Get.GetBoardCards(heroPlayerType);
      }
    }

    protected BoardCards OppositeBoardCards
    {
        get {
            if (ParentBoardCard != null)
            {
                return Board.Get.GetOtherBoardCards(ParentBoardCard.Owner);
            }
            return Board.Get.GetOtherBoardCards(heroPlayerType);
        }
    }

    protected PlayerInfos OwnerInfos
    {
        get
        {
            if (ParentBoardCard != null)
            {
                return BattleManager.Get.GetPlayerInfos(ParentBoardCard.Owner);
            }
            return BattleManager.Get.GetPlayerInfos(heroPlayerType);
        }
    }

    protected PlayerInfos OppositeInfos
    {
        get
        {
            if (ParentBoardCard != null)
            {
                return BattleManager.Get.GetOtherPlayerInfos(ParentBoardCard.Owner);
            }
            return BattleManager.Get.GetOtherPlayerInfos(heroPlayerType);
        }
    }
}

public abstract class CardBehaviour<_DATA_TYPE_, _DATA_ITEM_TYPE_> : CardBehaviour
    where _DATA_TYPE_ : CardBehaviourData<_DATA_ITEM_TYPE_>
    where _DATA_ITEM_TYPE_ : CardBehaviourDataType
{
    public _DATA_TYPE_ Data;

    public override void Awake()
    {
        base.Awake();
    }

    public void Initialize(Card parent_card, BoardCardSlot linked_board_slot = null)
    {
        if (Data == null || Data.Data == null)
        {
            throw new System.NotImplementedException("Data must be set #" + parent_card.name);
        }
        // The parent is set before the refresh because buff aggregation reads ParentBoardCard. The
        // refresh comes before InitializeInternal because that step reads CurrentBehaviorData.
        ParentCard = parent_card;
        LinkedBoardSlot = linked_board_slot;
        RefreshCurrentBuffedData();
        InitializeInternal();
    }

    public void SetupHeroPlayerType(PLAYER_TYPE hero_player_type)
    {
        HeroPlayerType = hero_player_type;
    }

    public void SetData(_DATA_TYPE_ data)
    {
        Data = data;
    }

    public void RefreshCurrentBuffedData()
    {
        List<_DATA_ITEM_TYPE_> data_table = new List<_DATA_ITEM_TYPE_>();

        // The authored data is always first in the table, and buffs follow in BuffTable order.
        // Outside play mode only the authored data is used.
        data_table.Add(Data.Data);

        if (Application.isPlaying)
        {
            AggregateParentCardBuffs(data_table);
            AggregateLocationCardBuff(data_table);
        }

        // PostRefreshBuffedData runs after every refresh, including the first one inside
        // Initialize, which comes before InitializeInternal.
        CurrentBehaviorData = GetBuffedData(data_table);
        PostRefreshBuffedData();
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
        return CurrentBehaviorData.GetDescription(formatter, false);
    }

    public override void FillDescriptionHintTable(List<HintType> hint_table)
    { 
        CurrentBehaviorData.FillDescriptionHintTable(hint_table);
    }


    public _DATA_ITEM_TYPE_ CurrentBehaviorData { get; private set; }

    protected abstract _DATA_ITEM_TYPE_ GetDataFromBuff(BuffDataBoardCardAttribute buff_data);
    protected abstract _DATA_ITEM_TYPE_ GetBuffedData(IEnumerable<_DATA_ITEM_TYPE_> data_table);

    protected virtual void InitializeInternal()
    {
    }

    protected virtual void PostRefreshBuffedData()
    {
    }

    private void AggregateParentCardBuffs(List<_DATA_ITEM_TYPE_> data_table)
    {
        if (ParentBoardCard == null)
            return;

        foreach (BuffDataBoardCardAttribute buff_data in ParentBoardCard.BuffTable)
        {
            _DATA_ITEM_TYPE_ data = GetDataFromBuff(buff_data);
            // A buff that returns null for this behaviour is left out of the merge.
            if (data != null)
            {
                data_table.Add(data);
            }
        }
    }

    private void AggregateLocationCardBuff(List<_DATA_ITEM_TYPE_> data_table)
    {
    }
}
