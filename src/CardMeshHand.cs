/*
 * Hand card visual. It finds the normal, equipment and playable-effect children and shows the hand
 * texture. Hover and the playable highlight appear only for cards owned by the user. The
 * visibility flag chooses which frame to hide and which texture the highlight uses.
 */
using UnityEngine;

public class CardMeshHand : CardMeshFlat
{
    public Texture PlayableEffectBoardCardTexture;
    public Texture PlayableEffectEquipmentCardTexture;

    private Transform normalFrame;
    private Transform equipmentFrame;
    private MeshRenderer playableEffectRenderer;

    public CardMeshHand()
    {}

    public override void Awake()
    {
        base.Awake();

        normalFrame = BaseCardMesh.transform.Find("CARD_HAND_Frame");
        equipmentFrame = BaseCardMesh.transform.Find("CARD_EQUIPMENT_Frame");
        playableEffectRenderer = BaseCardMesh.transform.Find("CARD_HAND_PLAYABLE_EFFECT").GetComponent<MeshRenderer>();
    }

    public void OnMouseEnter()
    {
        // Cards not owned by the user show no hover card.
        if (ParentCard.Owner == PLAYER_TYPE.User)
            CardHoverManager.Get.ShowHoverCard(ParentCard);
    }

    public void OnMouseExit()
    {
        if (ParentCard.Owner == PLAYER_TYPE.User)
            CardHoverManager.Get.HideHoverCard();
    }

    public override void AssignTexture(TextureGenerator.CardTextures textures)
    {
        BaseCardMesh.material.SetTexture("_Diffuse", textures.HandCardTexture);
    }

    public override void TogglePlayableEffect(bool is_enabled)
    {
        // Cards not owned by the user never show the highlight, even when is_enabled is true.
        playableEffectRenderer.gameObject.SetActive(is_enabled && ParentCard.Owner == PLAYER_TYPE.User);
    }

    protected override void UpdateMeshVisibility(CardMeshVisibleFlags mesh_visible_flags)
    {
        // Equipment hides the normal frame, and BoardCard hides the equipment frame. Any other
        // value leaves both frames and the highlight texture unchanged.
        switch (mesh_visible_flags)
        {
            case CardMeshVisibleFlags.Equipment:
                normalFrame.gameObject.SetActive(false);
                playableEffectRenderer.material.SetTexture("_Diffuse", PlayableEffectEquipmentCardTexture);
                break;
            case CardMeshVisibleFlags.BoardCard:
                equipmentFrame.gameObject.SetActive(false);
                playableEffectRenderer.material.SetTexture("_Diffuse", PlayableEffectBoardCardTexture);
                break;
        }
    }
}
