/*
 * Shows or hides a sprite indicator over a hero and colours it while the pointer is over the
 * hero's box collider. ToggleCollision switches the collider and the indicator together, and the
 * mouse callbacks switch between the free and hovered colours. Every visual change goes through
 * SetFreeSlotState, which also records the state that OnMouseExit checks.
 */
using UnityEngine;

public class BoardHeroPickingInfos : MonoBehaviour
{
    public PLAYER_TYPE PlayerType;

    public BoxCollider BoxColliderComponentLink;
    public SpriteRenderer SpriteRendererComponentLink;

    public Color FreeIndicatorFreeColor = Color.white;
    public Color FreeIndicatorHoveredColor = Color.green;

    /// <summary>
    /// This is the last state given to SetFreeSlotState, and OnMouseExit reads it to tell a hidden
    /// indicator from a shown one.
    /// </summary>
    private BoardCardSlot.BoardCardSlotState CurrentState;

    private void Start()
    {
        // Starting hidden means the indicator appears only after ToggleCollision(true).
        SetFreeSlotState(BoardCardSlot.BoardCardSlotState.Hidden);
    }

    public void ToggleCollision(bool it_is_enabled)
    {
        // Disabling hides the indicator, as BoardCardSlot.ToggleCollision does.
        BoardCardSlot.BoardCardSlotState new_state =
            it_is_enabled ? BoardCardSlot.BoardCardSlotState.Free : BoardCardSlot.BoardCardSlotState.Hidden;

        BoxColliderComponentLink.enabled = it_is_enabled;
        SetFreeSlotState(new_state);
    }

    public void OnMouseEnter()
    {
        // Checking the collider keeps hovering from showing the indicator while picking is off.
        if(BoxColliderComponentLink.enabled)
        {
            SetFreeSlotState(BoardCardSlot.BoardCardSlotState.Hovered);
        }
    }

    public void OnMouseExit()
    {
        // Hidden is set at start and while picking is disabled, so this keeps the indicator from
        // appearing then.
        if(CurrentState != BoardCardSlot.BoardCardSlotState.Hidden)
        {
            SetFreeSlotState(BoardCardSlot.BoardCardSlotState.Free);
        }
    }

    private void SetFreeSlotState(BoardCardSlot.BoardCardSlotState new_state)
    {
        // The state is stored even when unsupported.
        CurrentState = new_state;
        switch(new_state)
        {
            case BoardCardSlot.BoardCardSlotState.Hidden:
                // Hiding deactivates the sprite's whole GameObject, so the Free and Hovered cases
                // must reactivate it before setting the colour.
                SpriteRendererComponentLink.gameObject.SetActive(false);
                break;

            case BoardCardSlot.BoardCardSlotState.Free:
                SpriteRendererComponentLink.gameObject.SetActive(true);
                SpriteRendererComponentLink.color = FreeIndicatorFreeColor;
                break;

            case BoardCardSlot.BoardCardSlotState.Hovered:
                SpriteRendererComponentLink.gameObject.SetActive(true);
                SpriteRendererComponentLink.color = FreeIndicatorHoveredColor;
                break;

            default:
                Debug.Log("Hero Picking state not supported.");
                break;
        }
    }
}
