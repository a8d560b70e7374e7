/*
 * Board card visual. It finds the normal and taunt frames under the base mesh, applies the board
 * texture and passes animation end events to OnEffectEnded. It also shows the hover card while the
 * mouse is over a card located on the board.
 */
using UnityEngine;

public class CardMeshBoard : CardMeshFlat
{
    private Transform frameNormal;
    private Transform frameTaunt;

    public CardMeshBoard()
    {}

    public override void Awake()
    {
        base.Awake();

        frameNormal = BaseCardMesh.transform.Find("CARD_BOARD_Frame");
        frameTaunt = BaseCardMesh.transform.Find("CARD_BOARD_TAUNT_Frame");
    }

    public override void AssignTexture(TextureGenerator.CardTextures textures)
    {
        BaseCardMesh.material.SetTexture("_Diffuse", textures.BoardCardTexture);
    }

    public void AnimAttackEnd()
    {
        if (OnEffectEnded != null)
            OnEffectEnded(CardEffectEvent.EndAttack);
    }

    public void AnimIdleEnd()
    {
        if (OnEffectEnded != null)
            OnEffectEnded(CardEffectEvent.StartIdle);
    }

    public void OnMouseEnter()
    {
        if (ParentCard != null && ParentCard.Location == CARD_LOCATION.Board)
            CardHoverManager.Get.ShowHoverCard(ParentCard);
    }

    public void OnMouseExit()
    {
        CardHoverManager.Get.HideHoverCard();
    }

    protected override void UpdateMeshVisibility(CardMeshVisibleFlags mesh_visible_flags)
    {
        // Only board card flags are accepted; equipment flags throw.
        if (mesh_visible_flags == CardMeshVisibleFlags.Equipment)
            throw new System.InvalidOperationException("A board card can't have equipment visible flags.");

        BoardCard parent_board_card = ParentCard as BoardCard;
        // The frame follows the taunt flag of the card's Defense data.
        bool card_has_taunt = parent_board_card.Defense.CurrentBehaviorData.Taunt;

        // Exactly one of the two frames stays active.
        frameNormal.gameObject.SetActive(!card_has_taunt);
        frameTaunt.gameObject.SetActive(card_has_taunt);
    }
}
