/*
 * Shows an enlarged preview of a hovered card, parented to the main camera, with its hint labels
 * stacked beside it. Hand cards are previewed at once. Board cards wait
 * DelayBeforeHoverForBoardCards seconds, except in the Attack phase, where they appear immediately
 * and replace any existing preview. A small state machine drives this, and the component is
 * enabled only while a countdown runs, so Update does work only then. Other code reaches the
 * instance through Get.
 */
using SynoNix;
using UnityEngine;

public class CardHoverManager : MonoBehaviour
{
    private enum State
    {
        Hidden,
        ShowingWithTimeScale,
        ShowingWithTimer,
        Shown,
        HidingWithTimeScale,
        Hiding
    }

    public CardEffectHint EffectHintTemplate;

    public float Scale = 2.0f;

    public Vector3 HoverCardRotation = new Vector3(-80, 0, 0);

    public Vector3 BoardCardPositionOffset = new Vector3(2.2f, 0.0f, -4.0f);
    public float HandCardLocalPositionZ = 0.82f;
    public float HandCardLocalPositionYPlayer = -2.6f;
    public float HandCardLocalPositionYOpponent = 2.8f;

    public float TimerStartDisplayHints = 1.0f;
    public float TimerBetweenHints = 0.1f;

    public float HintMeshXOffset = -0.3f;
    public float HintMeshStartY = 0.12f;
    public float HintMeshYOffset = 0.135f;

    public float DelayBeforeHoverForBoardCards = 1.0f;


    private bool canShowHover = true;

    public static CardHoverManager Get { get; private set; }
    /// <summary>
    /// Turning this off also hides any current preview at once.
    /// </summary>
    public bool CanShowHover
    {
        get
        {
            return canShowHover;
        }
        set
        {
            canShowHover = value;

            if (!value)
            {
                HideHoverCard();
            }
        }
    }

    private CardMeshHand clonedCardMesh;

    /// <summary>
    /// hoverTimer and waitingCard matter only during the board-card countdown. hideWithTimeScale
    /// records that the current preview was opened during Attack, so that HideHoverCard moves to
    /// HidingWithTimeScale rather than Hidden.
    /// </summary>
    private float hoverTimer;
    private Card waitingCard;
    private State state = State.Hidden;
    private bool hideWithTimeScale;
    /// <summary>
    /// This holds CanShowHover between BackupStateAndDisable and RestoreBackupedState. Restoring
    /// without an earlier backup sets CanShowHover to false.
    /// </summary>
    private bool CanShowHoverBackup;

    void Awake()
    {
        Get = this;
        // The component starts disabled, and SetState enables it only for the board-card
        // countdown.
        enabled = false;
    }

    private void Update()
    {
        switch (state)
        {
            case State.ShowingWithTimer:
                // Time.deltaTime is scaled, so the countdown follows Time.timeScale.
                hoverTimer -= Time.deltaTime;
                if (hoverTimer <= 0.0f)
                {
                    InstantiateCard(waitingCard);
                }
                break;

            case State.ShowingWithTimeScale:
                break;

            case State.Shown:
                break;

            case State.HidingWithTimeScale:
                break;

        }
    }

    public void ShowHoverCard(Card card)
    {
        // Cards the AI owner holds in hand are never previewed unless they are minions.
        if (!CanShowHover || (card.Owner == PLAYER_TYPE.AI && card.Location.InHand() && card.Type != CARD_TYPE.Minion))
        {
            return;
        }

        // Outside Attack, an existing preview blocks a new one until it is hidden. During Attack,
        // the old preview is destroyed and replaced.
        if (BattleManager.Get.CurrentPhase != BattlePhase.Attack)
        {
            if (clonedCardMesh != null)
            {
                return;
            }
        }
        else
        {
            if (clonedCardMesh != null)
            {
                DestroyCard(false);
            }
        }

        if (card.Location == CARD_LOCATION.Board)
        {
            waitingCard = card;

            if (BattleManager.Get.CurrentPhase == BattlePhase.Attack)
            {
                SetState(State.ShowingWithTimeScale);
            }
            else
            {
                SetState(State.ShowingWithTimer);
            }
        }
        else
        {
            InstantiateCard(card);
        }
    }

    /// <summary>
    /// A preview opened during Attack ends in HidingWithTimeScale with hideWithTimeScale still set.
    /// Any other preview returns to Hidden, which clears waitingCard and disables Update.
    /// </summary>
    public void HideHoverCard()
    {
        if (hideWithTimeScale)
        {
            DestroyCard(false);
            SetState(State.HidingWithTimeScale);
        }
        else
        {
            DestroyCard(true);
        }
    }

    public void BackupStateAndDisable()
    {
        CanShowHoverBackup = CanShowHover;
        CanShowHover = false;
    }

    public void RestoreBackupedState()
    { 
        CanShowHover = CanShowHoverBackup;
    }

    private void InstantiateAfterTimeScaleLerp()
    {
        InstantiateCard(waitingCard);
    }

    private void DestroyCard(bool go_to_hidden_state)
    {
        if (clonedCardMesh != null)
        {
            Destroy(clonedCardMesh.gameObject);
            clonedCardMesh = null;
        }

        if (go_to_hidden_state)
        {
            SetState(State.Hidden);
        }
    }

    /// <summary>
    /// A repeated state is ignored. So hovering another board card during the countdown swaps
    /// waitingCard without restarting the timer.
    /// </summary>
    private void SetState(State new_state)
    {
        if (state == new_state)
        {
            return;
        }

        state = new_state;

        switch (state)
        {
            case State.ShowingWithTimer:
                hoverTimer = DelayBeforeHoverForBoardCards;
                hideWithTimeScale = false;
                enabled = true;
                break;

            case State.ShowingWithTimeScale:
                // Nothing slows time here, so the preview comes at once.
                hideWithTimeScale = true;
                InstantiateAfterTimeScaleLerp();
                break;

            case State.HidingWithTimeScale:
                break;

            case State.Hidden:
                waitingCard = null;
                enabled = false;
                break;
        }
    }

    /// <summary>
    /// Update is disabled and waitingCard cleared first, so a running countdown cannot spawn a
    /// second copy. Board cards are also previewed with the hand mesh template.
    /// </summary>
    private void InstantiateCard(Card card)
    {
        if (card == null)
        {
            return;
        }

        enabled = false;
        waitingCard = null;
        SetState(State.Shown);

        clonedCardMesh = Instantiate(card.CardMeshHandTemplate);
        clonedCardMesh.DisableShadows();
        clonedCardMesh.Initialize(card);
        clonedCardMesh.AssignTexture(card.GeneratedTextures);

        clonedCardMesh.transform.parent = Camera.main.transform;
        SetCardPosition(card);
        clonedCardMesh.transform.localRotation = Quaternion.Euler(HoverCardRotation);

        // With its collider off, the preview cannot be hit by physics raycasts.
        clonedCardMesh.Collider.enabled = false;

        string ignore_message = string.Empty;

        if (CanTogglePlayableEffect(card))
        {
            // The invocation check only drives the playable highlight, and its error message is
            // discarded.
            clonedCardMesh.TogglePlayableEffect(card.CanBeInvoked(ref ignore_message));
        }

        InstantiateEffectHints(card);

        clonedCardMesh.transform.localScale = Vector3.one * Scale;
    }

    /// <summary>
    /// Board cards never show the highlight, and neither does any card in Init, Draft or Attack. In
    /// Ready only equipment shows it, and every other phase shows it.
    /// </summary>
    private bool CanTogglePlayableEffect(Card card)
    {
        if (card.Location == CARD_LOCATION.Board)
        {
            return false;
        }

        switch (BattleManager.Get.CurrentPhase)
        {
            case BattlePhase.Init:
            case BattlePhase.Draft:
            case BattlePhase.Attack:
                return false;

            case BattlePhase.Ready:
                {
                    return card.Type == CARD_TYPE.Equipment;
                }

            case BattlePhase.PlayHand1:
            case BattlePhase.PlayHand2:
                return true;

            default:
                return true;
        }
    }

    private void SetCardPosition(Card card)
    {
        if (card.Location == CARD_LOCATION.Board)
        {
            var card_world_pos = card.transform.position;

            var card_offset = BoardCardPositionOffset;

            var board_card = card as BoardCard;
            int index = board_card.BoardCardIndex;
            // Cards at index 3 and above get the offset mirrored, so x +2.2 becomes -2.2 and the
            // preview sits on the other side of the card.
            if (index > 2)
            {
                card_offset.x *= -1.0f;
            }

            card_world_pos.x += card_offset.x;
            card_world_pos.y += card_offset.y;

            Vector3 card_screen_pos = Camera.main.WorldToScreenPoint(card_world_pos);
            // Screen z is the depth from the camera. With a near plane of 0.3 and an offset z of
            // -4, the depth changes by -3.7 before the point is converted back to world space.
            card_screen_pos.z += Camera.main.nearClipPlane + BoardCardPositionOffset.z;
            Vector3 card_new_world_position = Camera.main.ScreenToWorldPoint(card_screen_pos);

            clonedCardMesh.transform.position = card_new_world_position;
            clonedCardMesh.transform.SetLocalZ(HandCardLocalPositionZ);
        }
        else
        {
            // Hand previews take the card's world x as their local x under the camera, with y
            // chosen by owner.
            clonedCardMesh.transform.localPosition = new Vector3(
                card.transform.position.x,
                (card.Owner == PLAYER_TYPE.AI) ? HandCardLocalPositionYOpponent : HandCardLocalPositionYPlayer,
                HandCardLocalPositionZ
            );
        }
    }

    private void InstantiateEffectHints(Card card)
    {
        if (clonedCardMesh != null)
        {
            int hint_index = 0;

            foreach (var effect_hint in card.CardData.TempHints)
            {
                InstantiateHint(effect_hint, hint_index);
                hint_index++;
            }
        }
    }

    private void InstantiateHint(string hint, int hint_index)
    {
        // This skips while Update is enabled. InstantiateCard disables it beforehand, so hints
        // added from there are created.
        if (clonedCardMesh == null || enabled == true)
        {
            return;
        }

        var effect_hint = Instantiate(EffectHintTemplate);
        effect_hint.transform.parent = clonedCardMesh.transform;
        // Hints stack downward from HintMeshStartY. With the default values, index 2 sits at 0.12
        // - 2 * 0.135 = -0.15.
        effect_hint.transform.localPosition = new Vector3(HintMeshXOffset, HintMeshStartY - (hint_index * HintMeshYOffset), 0f);
        effect_hint.transform.localScale = Vector3.one;
        effect_hint.Initialize(hint);
    }
}
