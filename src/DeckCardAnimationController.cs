using UnityEngine;
using SynoNix;

public class DeckCardAnimationController : MonoBehaviour
{
    public delegate void OnEndAnimDrawDelegate();
    public OnEndAnimDrawDelegate OnEndAnimDraw;

    private Animator animator;
    private Transform cardAttachTransform;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        cardAttachTransform = transform.Find("Root_bone/Card_anim_bone");
    }

    /// <summary>
    /// The card is snapped onto the animated bone (local position and rotation reset), so it
    /// follows the draw animation.
    /// </summary>
    public void TriggerDrawAnimation(Card card, float animator_speed)
    {
        card.transform.SetParent(cardAttachTransform, true, true);
        animator.speed = animator_speed;

        if (card.Owner == PLAYER_TYPE.User)
        {
            animator.SetTrigger("DrawPlayer");
        }
        else
        {
            // Opponent draws use a separate trigger that keeps the card face hidden.
            animator.SetTrigger("DrawOpponentHidden");
        }
    }

    public void EndDraw()
    {
        // Speed is reset to 2 after each draw regardless of the speed passed to the trigger.
        animator.speed = 2f;
        if (OnEndAnimDraw != null)
        {
            OnEndAnimDraw();
        }
    }
}
