/*
 * Runs one player's summon phase. For the user, Update reads the mouse to pick a card from the
 * hand or board, drag it, and drop it on a hovered free slot or on an equipment target. For the
 * AI, Execute and SetCompleted have an AICardInvocator choose cards and invoke them one after
 * another. A board card dropped from the hand runs its invocation effect, is attached to the slot,
 * and once the slot's summon ends the Battlecry event is propagated; EndSwapOrInvoke then clears
 * the per-card state and, for the AI, invokes the next card. Equipment behaviours run in sequence
 * through coroutine completion callbacks, and location cards are paid and attached directly. The
 * attack-button handler is unsubscribed while an effect runs and resubscribed when it ends, and
 * InvocationRoutineState decides which input Update accepts.
 */
using DG.Tweening;
using SynoNix;
using System.Collections.Generic;
using UnityEngine;

public class CardInvocationRoutine : Routine
{
    #region Members

    /// <summary>
    /// Set when an equipment card's behaviours start running and cleared in
    /// OnEquipmentCardEffectCompleted; DoNextEquipmentBehaviour reads it to continue the chain.
    /// </summary>
    public EquipmentCard EquipmentCardPlayed;

    /// <summary>
    /// Target passed to every behaviour of a multi-behaviour equipment card as
    /// DoNextEquipmentBehaviour steps through them.
    /// </summary>
    public GameObject EquipmentCardPlayedTarget;

    /// <summary>
    /// Selects the Update branch: Invocation picks and drags cards, PickTarget waits for a manual
    /// target, and any other state only watches for game over.
    /// </summary>
    public InvocationState InvocationRoutineState;

    /// <summary>
    /// Object under the cursor while picking a target, set on mouse down by PickManualTarget and
    /// consumed on mouse up; TryUseEffectOnTargetAI reads it as well.
    /// </summary>
    public GameObject TargetCardObject;

    /// <summary>
    /// Decides whether the routine is driven by mouse input (User) or by the AICardInvocator (AI).
    /// </summary>
    private readonly PLAYER_TYPE PlayerType;

    /// <summary>
    /// Captured once in the constructor; its slots' collisions are toggled so only valid drop
    /// targets can be hit by raycasts.
    /// </summary>
    private readonly BoardCards OwnerBoardCards;

    private readonly BoardCards OppositeBoardCards;

    /// <summary>
    /// Created only for the AI, so every use of it sits behind an AI check and it is null for the
    /// user.
    /// </summary>
    private AICardInvocator CardInvocator;

    /// <summary>
    /// Card currently dragged or being played; Update drags it while it is set and waits for a new
    /// pick while it is null.
    /// </summary>
    public Card pickedCard;

    /// <summary>
    /// Board card whose manual-target behaviour is waiting for the user to choose a target.
    /// </summary>
    public Card cardNeedingTarget;

    /// <summary>
    /// Refreshed on every drag frame from the owner's board, so on release it holds the last slot
    /// hovered; the summoned card is attached to it.
    /// </summary>
    private BoardCardSlot hoveredFreeSlot;

    /// <summary>
    /// Slot a board card returns to when it was not picked from the hand and the drop fails.
    /// </summary>
    private BoardCardSlot originalBoardCardSlot;

    /// <summary>
    /// Hand the picked card was removed from, used to put it back at its old place when the play is
    /// cancelled.
    /// </summary>
    private HandSpline handSpline;

    /// <summary>
    /// Index returned by HandSpline.RemoveCard when a card is picked, -1 before any pick.
    /// </summary>
    private int handSplineCardIndex = -1;

    /// <summary>
    /// Screen position of the card at pick time; only its z (depth) is reused while dragging.
    /// </summary>
    private Vector3 screenPoint;

    /// <summary>
    /// Number of AI target effects still running; each launch adds one and each completion removes
    /// one.
    /// </summary>
    private int effectAICounter;

    private int equipmentBehaviourIndex;

    /// <summary>
    /// Recomputed every drag frame while an equipment card is held, so the drop uses the last valid
    /// target under the cursor.
    /// </summary>
    private GameObject equipmentCardTarget;

    /// <summary>
    /// Each board card summoned from the hand during this routine is appended here.
    /// </summary>
    private List<BoardCard> invokedCards = new List<BoardCard>();

    private List<Card> invokedEquipmentCards = new List<Card>();

    /// <summary>
    /// Event stored by AttachCardToSlot and propagated only once the slot reports that the summon
    /// has ended.
    /// </summary>
    private CardEventBehaviourType eventToPropagateAfterCardAttachment;

    /// <summary>
    /// Starts true so EndSwapOrInvoke moves straight on to the next AI card when no targeted effect
    /// is pending.
    /// </summary>
    private bool effectAIFinished = true;

    /// <summary>
    /// Set when EndSwapOrInvoke runs while AI effects are still pending; OnAIEffectFinished then
    /// invokes the next card.
    /// </summary>
    private bool endSwapOrInvokeWaitingEffect;

    /// <summary>
    /// True for the user while no card is in play; it goes false during a play and is restored by
    /// EndSwapOrInvoke.
    /// </summary>
    private bool canPickCard;

    /// <summary>
    /// Set when a summoned card needs a manual target, so the attachment callbacks leave the
    /// PickTarget state and the attack button to the targeting flow.
    /// </summary>
    private bool cardMustPickTarget;

    //this var is to make sure the card condition checker values are refreshed. Typically this happens after the player has used a card or after a card's effect and when the player finished his invocation phase.
    //but it can also happen at the other time, when HUDCardConditionChecker is active and the player selects a card. The card condition checker gets refreshed without waiting and it could lead to incorrect refresh.
    //Reason why this is an issue is because when the player starts to choose 1 of the 3 cards when he plays Faelin, it reshuffles the deck. So if we do the refresh, it will check on the 3 cards where the rule is valid, but we want
    //to refresh it on the one he chooses.
    private bool ItMustRefreshCardConditionCheckerValues;
    #endregion Members

    #region Public Methods

    /// <summary>
    /// Collisions start disabled so nothing can be hit until a card is picked; only the user
    /// subscribes to the attack button, gets hover previews and may pick cards, while the AI gets
    /// its invocator.
    /// </summary>
    public CardInvocationRoutine(PLAYER_TYPE player_type)
        : base()
    {
        PlayerType = player_type;

        InvocationRoutineState = InvocationState.Invocation;

        OwnerBoardCards = Board.Get.GetBoardCards(PlayerType);
        OppositeBoardCards = Board.Get.GetOtherBoardCards(PlayerType);

        if (PlayerType == PLAYER_TYPE.User)
        {
            HUDAttackButton.Get.OnAttackButtonClicked += OnAttackButtonClicked;
        }
        HasClickedOnAttackButton = false;

        DisableAllCardAndSlotCollisions();

        CardHoverManager.Get.CanShowHover = (PlayerType == PLAYER_TYPE.User ? true : false);
        Board.Get.UpdatePlayableEffects();

        if (PlayerType == PLAYER_TYPE.AI == true)
        {
            CardInvocator = new AICardInvocator(this);
        }
        else
        {
            canPickCard = true;
        }

        ItMustRefreshCardConditionCheckerValues = false;
    }

    /// <summary>
    /// Appends the player type to the base text, e.g. "&lt;base&gt; - AI".
    /// </summary>
    public override string ToString()
    {
        string ret = base.ToString();
        ret += " - " + PlayerType.ToString();
        return (ret);
    }

    /// <summary>
    /// Only the AI acts here: it refreshes its mana value, builds its table of cards to play and
    /// invokes the first one, or goes to SetCompleted when there is nothing to play. The user's
    /// turn is driven by Update.
    /// </summary>
    public override void Execute()
    {
        base.Execute();

        if (PlayerType == PLAYER_TYPE.AI)
        {
            CardInvocator.UpdatePatternSelectorLocalManaValue();

            if (CardInvocator.ComputeCardToPlayTable())
            {
                CardInvocator.InvokeNextCard();
            }
            else
            {
                SetCompleted();
            }
        }
    }

    public override void Update()
    {
        switch (InvocationRoutineState)
        {
            case InvocationState.Invocation:
                // The AI is driven by callbacks rather than per-frame input, and the user cannot
                // pick while a card is being played.
                if (PlayerType == PLAYER_TYPE.AI || !canPickCard)
                    return;

                if (pickedCard != null)
                {
                    // Releasing the button drops the held card; otherwise it follows the cursor.
                    if (Input.GetMouseButtonUp(0) == true)
                    {
                        TryPlayPickedCard();
                    }
                    else if (PlayerType == PLAYER_TYPE.User)
                    {
                        MovePickedCard();
                        if (pickedCard is EquipmentCard)
                        {
                            equipmentCardTarget = TryGetEquipmentCardTarget();
                        }
                    }
                }
                else if (CardHoverManager.Get.CanShowHover && Input.GetMouseButtonDown(0) == true)
                {
                    // The click hit nothing pickable, so no pick is attempted.
                    GameObject picked_go = PickingManager.Get.GetPickedGameObject();
                    if (picked_go == null)
                    {
                        return;
                    }

                    // The refresh flagged after a play is done here, at the user's next pick
                    // click, and only once.
                    if(ItMustRefreshCardConditionCheckerValues)
                    {
                        ItMustRefreshCardConditionCheckerValues = false;
                        CardConditionChecker.UpdateValues();
                    }

                    // Board cards can be picked only in the PlayerSummon phase; when no board card
                    // is picked, an equipment card is tried. The empty branches only end the
                    // chain.
                    if (CanPickBoardCard() == true && TryPickBoardCard(picked_go) == true)
                    {
                    }
                    else if (TryPickEquipmentCard(picked_go) == true)
                    {
                    }
                }
                else if (BattleManager.Get.GameIsOver == true)
                {
                    // rare case, when a card invokation triggers the end of the battle (Boomsday)
                    // make sure this routine ends aswell
                    CallOnCompleted(true);
                }
                break;

            // Mouse down records the target and mouse up applies it; a release with no recorded
            // target does nothing and the state stays PickTarget.
            case InvocationState.PickTarget:
                if (Input.GetMouseButtonUp(0))
                {
                    if (TargetCardObject != null)
                    {
                        TryPlayEffectOnTarget();
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    TargetCardObject = PickManualTarget();
                }
                break;

            default:
                if (BattleManager.Get.GameIsOver == true)
                {
                    // rare case, when a card invokation triggers the end of the battle (Boomsday)
                    // make sure this routine ends aswell
                    CallOnCompleted(true);
                }
                break;
        }
    }

    /// <summary>
    /// An AI that can switch to another pattern whose card table is not empty keeps invoking cards
    /// instead of finishing; the user, or an AI with nothing left, completes the routine.
    /// </summary>
    public void SetCompleted()
    {
        if (PlayerType == PLAYER_TYPE.AI == true && CardInvocator.CanSelectAnotherPattern() == true && CardInvocator.ComputeCardToPlayTable() == true)
        {
            CardInvocator.InvokeNextCard();
        }
        else
        {
            CallOnCompleted(true);
        }
    }

    /// <summary>
    /// Unsubscribes from the attack button for both player types, although only the user subscribed
    /// in the constructor.
    /// </summary>
    public override void Dispose()
    {
        DisableAllCardAndSlotCollisions();
        HUDAttackButton.Get.OnAttackButtonClicked -= OnAttackButtonClicked;
    }

    /// <summary>
    /// Detaches the card and moves it across the board at its current height, while the rotation
    /// reaches x = -90, y = -90 in half the time; for a 0.4 s duration the move takes 0.4 s and the
    /// turn 0.2 s. Minions and other cards use separate durations, the fast-placement cheat makes
    /// both zero, and end_action runs when the sequence completes.
    /// </summary>
    public void TweenCardPosition(Card card, Vector3 target_position, TweenCallback end_action)
    {
        card.transform.SetParent(null);
        target_position.y = card.transform.position.y;

        float animation_time = 0.0f;
        Vector3 target_rotation = card.transform.rotation.eulerAngles;

        if (card.Type == CARD_TYPE.Minion)
        {
            animation_time = CheatManager.Instance.FastInitialCardPlacement == true ? 0.0f : OptionsManager.Instance.AIOptions.FromHandToTargetTweenDuration;
        }
        else
        {
            animation_time = CheatManager.Instance.FastInitialCardPlacement == true ? 0.0f : OptionsManager.Instance.AIOptions.FromHandToTargetEquipmentTweenDuration;
        }

        target_rotation.x = -90.0f;
        target_rotation.y = -90.0f;

        DOTween.Sequence().
            Append(card.transform.DOMove(target_position, animation_time)).
            Insert(0.0f, card.transform.DORotate(target_rotation, animation_time / 2.0f)).OnComplete(end_action);
    }

    /// <summary>
    /// A null target cancels the play: the user's card goes back into the hand at its old index and
    /// the pick is dropped. With a target the card leaves the hand and its behaviours run as the
    /// existing comment describes.
    /// </summary>
    public void TryUseEquipmentCard(EquipmentCard equipment_card, GameObject equipment_card_target)
    {
        var equipmentData = equipment_card.CardData as EquipmentCardData;

        if (equipment_card_target != null)
        {
            canPickCard = false;
            pickedCard = equipment_card;
            Board.Get.GetDeck(PlayerType).Hand.RemoveCard(equipment_card);

            // Restarts the behaviour chain at the first entry.
            equipmentBehaviourIndex = 0;
            // A location card is paid and stays on the board's location slot, where its behaviours
            // react to events. With more than one behaviour they run one after another through
            // DoNextEquipmentBehaviour. With one behaviour it runs directly. With zero behaviours
            // nothing runs and no completion callback fires.
            if (equipmentData.IsLocation)
            {
                // The location card's mana is spent here; the card is attached and the play ends
                // without running any behaviour.
                BattleManager.Get.GetPlayerInfos(PlayerType).UseMana(equipment_card.Mana.CurrentMana);
                Board.Get.AttachLocationCard(equipment_card);
                EndSwapOrInvoke();
                CardHoverManager.Get.CanShowHover = true;
            }
            else if (equipment_card.BehaviourTable.Count > 1)
            {
                // The attack button is disconnected so it cannot end the routine while behaviours
                // run; OnEquipmentCardEffectCompleted reconnects it.
                HUDAttackButton.Get.OnAttackButtonClicked -= OnAttackButtonClicked;
                EquipmentCardPlayed = equipment_card;
                EquipmentCardPlayedTarget = equipment_card_target;
                // Only the first behaviour starts here; its completion callback starts the next
                // one.
                CoroutineHelper.Get.BeginExecute(equipment_card.BehaviourTable[equipmentBehaviourIndex].Execute(equipment_card_target), DoNextEquipmentBehaviour);
            }
            else
            {
                EquipmentCardPlayed = equipment_card;
                foreach (EquipmentCardBehaviour equipment_behaviour in equipment_card.BehaviourTable)
                {
                    HUDAttackButton.Get.OnAttackButtonClicked -= OnAttackButtonClicked;
                    CoroutineHelper.Get.BeginExecute(equipment_behaviour.Execute(equipment_card_target), OnEquipmentCardEffectCompleted);
                }
            }
        }
        else
        {
            if (PlayerType == PLAYER_TYPE.User)
            {
                HandSplineFollower follower = handSpline.PrepareFollowerForNewCard(true, handSplineCardIndex);
                handSpline.AttachCard(equipment_card, follower);
            }

            CardHoverManager.Get.CanShowHover = true;
            pickedCard = null;
        }

        // Whatever the outcome, the drag target is cleared and no board collision stays enabled.
        equipmentCardTarget = null;

        DisableAllCardAndSlotCollisions();
    }

    /// <summary>
    /// Advances the chain: each behaviour before the last completes into this method again, and the
    /// last completes into OnEquipmentCardEffectCompleted. With 3 behaviours, index 0 runs in
    /// TryUseEquipmentCard, then 1 (1 &lt; 2) chains here, then 2 (not &lt; 2) runs with the final
    /// callback.
    /// </summary>
    private void DoNextEquipmentBehaviour(object sender, ResultCompletionEventArgs e)
    {
        equipmentBehaviourIndex++;

        if (equipmentBehaviourIndex < EquipmentCardPlayed.BehaviourTable.Count - 1)
        {
            CoroutineHelper.Get.BeginExecute(EquipmentCardPlayed.BehaviourTable[equipmentBehaviourIndex].Execute(EquipmentCardPlayedTarget), DoNextEquipmentBehaviour);
        }
        else
        {
            CoroutineHelper.Get.BeginExecute(EquipmentCardPlayed.BehaviourTable[equipmentBehaviourIndex].Execute(EquipmentCardPlayedTarget), OnEquipmentCardEffectCompleted);
        }
    }

    /// <summary>
    /// Throws during the Ready phase. A drop is valid only on an unlocked slot that differs from
    /// the card's original slot and only when CanBeInvoked passes; otherwise the card goes back
    /// where it came from.
    /// </summary>
    public void InvokePickedBoardCard(BoardCard board_card, BoardCardSlot target_card_slot)
    {
        if (BattleManager.Get.CurrentPhase == BattlePhase.Ready)
        {
            throw new System.InvalidOperationException("Can't invoke a board card during the ReadyPhase !");
        }

        cardMustPickTarget = false;
        DisableAllCardAndSlotCollisions();

        string failure_reason = string.Empty;
        if (target_card_slot != null && target_card_slot.IsLocked == false && originalBoardCardSlot != target_card_slot && board_card.CanBeInvoked(ref failure_reason))
        {
            canPickCard = false;
            hoveredFreeSlot = target_card_slot;
            pickedCard = board_card;

            // Only a card played from the hand is summoned.
            if (board_card.Location == CARD_LOCATION.Hand)
            {
                invokedCards.Add(board_card);
                //Add camera shake if mana cost is high enough
                if (board_card.Mana.CurrentMana >= 10)
                {
                    CameraShake.Get.Shake(0.5f, 0.15f);
                }
                else if (board_card.Mana.CurrentMana >= 6)
                {
                    CameraShake.Get.Shake(0.2f, 0.1f);
                }

                HUDAttackButton.Get.OnAttackButtonClicked -= OnAttackButtonClicked;
                // Runs without a completion callback, so the summon goes on while this event is
                // handled.
                CoroutineHelper.Get.BeginExecute(Board.Get.PropagateEvent(CardEventBehaviourType.AnotherCardIsSummoned, board_card, false));

                // The effect stored in the card data takes precedence over the card's own
                // InvocationEffect.
                CardEffect battlecry_to_execute = board_card.CardData.InvocationEffect ?? board_card.InvocationEffect;

                if (board_card.EventBehaviours != null)
                {
                    foreach (var behaviour in board_card.EventBehaviours)
                    {
                        // Only the user picks manual targets here: each manual behaviour that can
                        // be played switches to PickTarget and enables collisions for its side and
                        // kind, and a behaviour that cannot be played shows an error instead. With
                        // several such behaviours the last one's collisions remain.
                        if (PlayerType == PLAYER_TYPE.User)
                        {
                            if (behaviour is IMustTarget must_target && must_target.GetTargetMode() == CARD_TARGET_MODE.Manual)
                            {
                                if (must_target.EffectCanBePlayed())
                                {
                                    cardMustPickTarget = true;
                                    cardNeedingTarget = board_card;
                                    BattleManager.Get.SetCursorNeedTarget();
                                    InvocationRoutineState = InvocationState.PickTarget;
                                    EnableCardAndSlotCollisions(must_target.GetTargetBoardSide(), must_target.GetTargetKind());
                                }
                                else
                                {
                                    HUDManager.Get.DisplayErrorMessage("UCG.Error_Invocation_NoValidTargetFound");
                                }
                            }
                        }
                    }
                }

                // The battlecry effect runs before the card is attached to its slot; without one,
                // the completion handler is called at once so the attachment happens immediately.
                if (battlecry_to_execute != null)
                {
                    CoroutineHelper.Get.BeginExecute(CardEffect.InstantiateAndRunEffect(battlecry_to_execute, board_card, CardEffect.EffectDestructionOverride.UseDefault), OnInvocationEffectCompleted);
                }
                else
                {
                    OnInvocationEffectCompleted(null, null);
                }
            }
        }
        else
        {
            // Failed drop: a board card returns to its original slot and a hand card goes back
            // into the hand at its old index; canPickCard is left as it was, so the user can pick
            // again.
            if (board_card.Location != CARD_LOCATION.Hand)
            {
                originalBoardCardSlot.AttachCard(board_card);
            }
            else if (handSpline != null)
            {
                HandSplineFollower follower = handSpline.PrepareFollowerForNewCard(false, handSplineCardIndex);
                handSpline.AttachCard(board_card, follower);
            }
            else
            {
                Debug.DebugBreak();
            }
            pickedCard = null;
        }
    }

    /// <summary>
    /// Puts the routine back into the state that accepts new picks.
    /// </summary>
    public void OnCardSummonEventEnded(object sender, ResultCompletionEventArgs e)
    {
        InvocationRoutineState = InvocationState.Invocation;
    }

    /// <summary>
    /// Marks AI effects as pending and starts one coroutine for each IMustTarget behaviour,
    /// applying it to a card, else a slot, else a hero found on TargetCardObject; the counter rises
    /// per launch and OnAIEffectFinished lowers it.
    /// </summary>
    public void TryUseEffectOnTargetAI()
    {
        effectAIFinished = false;
        if (TargetCardObject != null)
        {
            BoardCard boardCard = TargetCardObject.GetComponentInChildren<BoardCard>();
            BoardCardSlot boardCardSlot = TargetCardObject.GetComponentInChildren<BoardCardSlot>();
            BoardHeroPickingInfos heroInfos = TargetCardObject.GetComponentInParent<BoardHeroPickingInfos>();

            foreach (var behaviour in cardNeedingTarget.EventBehaviours)
            {
                if (behaviour is IMustTarget must_target)
                {
                    if (boardCard != null)
                    {
                        effectAICounter++;
                        CoroutineHelper.Get.BeginExecute(must_target.ApplyOnTarget(boardCard, null), OnAIEffectFinished);
                    }
                    else if (boardCardSlot != null)
                    {
                        effectAICounter++;
                        CoroutineHelper.Get.BeginExecute(must_target.ApplyOnTarget(null, boardCardSlot), OnAIEffectFinished);
                    }
                    else if (heroInfos != null)
                    {
                        effectAICounter++;
                        CoroutineHelper.Get.BeginExecute(must_target.ApplyOnHero(TargetCardObject.GetComponentInParent<BoardHeroPickingInfos>().PlayerType), OnAIEffectFinished);
                    }
                    else
                    {
                        Debug.LogError("Missing required component.");
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the last pending effect finishes, the AI is marked free and any deferred
    /// EndSwapOrInvoke continues with the next card. With two behaviours the counter goes 2, then
    /// 1, then 0.
    /// </summary>
    public void OnAIEffectFinished(object sender, ResultCompletionEventArgs e)
    {
        effectAICounter--;
        if(effectAICounter <= 0)
        {
            effectAIFinished = true;
            if (endSwapOrInvokeWaitingEffect)
            {
                endSwapOrInvokeWaitingEffect = false;
                CardInvocator.InvokeNextCard();
            }
        }
    }
    #endregion Public Methods

    #region Properties

    /// <summary>
    /// Set only by the attack-button handler, so after completion it tells whether the user ended
    /// the phase through the button.
    /// </summary>
    public bool HasClickedOnAttackButton
    {
        get;
        private set;
    }

    #endregion Properties

    #region Overrides

    /// <summary>
    /// Restores hover previews on every completion, including the AI's, where they were turned off.
    /// </summary>
    protected override void BeforeCallOnCompleted(bool is_successfull)
    {
        CardHoverManager.Get.CanShowHover = true;
    }

    #endregion Overrides

    #region Private Methods

    /// <summary>
    /// True only in the PlayerSummon phase.
    /// </summary>
    private bool CanPickBoardCard()
    {
        switch (BattleManager.Get.CurrentPhase)
        {
            case BattlePhase.PlayerSummon:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Applies each IMustTarget behaviour of cardNeedingTarget to the picked object by target kind:
    /// an empty-slot behaviour needs a free slot above the object, or the method returns at once;
    /// otherwise a card, else a hero, is used. Each start disables collisions and completes into
    /// OnApplyCompleted. A null target just returns to Invocation.
    /// </summary>
    public void TryPlayEffectOnTarget()
    {
        if (TargetCardObject != null)
        {
            foreach (var behaviour in cardNeedingTarget.EventBehaviours)
            {
                if (behaviour is IMustTarget must_target)
                {
                    // The state switches before the effect starts, so Update ignores clicks while
                    // it plays.
                    InvocationRoutineState = InvocationState.WaitAnimation;

                    if (must_target.GetTargetKind() == CARD_TARGET_KIND.EmptySlot)
                    {
                        if (TargetCardObject.GetComponentInParent<BoardCardSlot>() != null && TargetCardObject.GetComponentInParent<BoardCardSlot>().IsFree == true)
                        {
                            CoroutineHelper.Get.BeginExecute(must_target.ApplyOnTarget(null, TargetCardObject.GetComponentInParent<BoardCardSlot>()), OnApplyCompleted);
                            DisableAllCardAndSlotCollisions();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else if (TargetCardObject.GetComponentInParent<BoardCard>() != null)
                    {
                        CoroutineHelper.Get.BeginExecute(must_target.ApplyOnTarget(TargetCardObject.GetComponentInParent<BoardCard>(), null), OnApplyCompleted);
                        DisableAllCardAndSlotCollisions();
                    }
                    else if (TargetCardObject.GetComponentInParent<BoardHeroPickingInfos>() != null)
                    {
                        CoroutineHelper.Get.BeginExecute(must_target.ApplyOnHero(TargetCardObject.GetComponentInParent<BoardHeroPickingInfos>().PlayerType), OnApplyCompleted);
                        DisableAllCardAndSlotCollisions();
                    }
                }
            }
            BattleManager.Get.SetCursorDefault();

            // The user's condition values are refreshed at the next pick click.
            CheckIfCardConditionCheckerValuesMustBeUpdated();
        }
        else
        {
            InvocationRoutineState = InvocationState.Invocation;
            BattleManager.Get.SetCursorDefault();
        }
    }

    /// <summary>
    /// Reconnects the attack button cut off in InvokePickedBoardCard and lets the user pick again.
    /// </summary>
    public void OnApplyCompleted(object sender, ResultCompletionEventArgs e)
    {
        HUDAttackButton.Get.OnAttackButtonClicked += OnAttackButtonClicked;

        InvocationRoutineState = InvocationState.Invocation;
        BattleManager.Get.SetCursorDefault();
    }

    /// <summary>
    /// Called on mouse release; collisions go off first, then a board card is summoned on the last
    /// hovered slot (returned when that slot is null) and an equipment card is used on its last
    /// target.
    /// </summary>
    private void TryPlayPickedCard()
    {
        DisableAllCardAndSlotCollisions();

        if (pickedCard is BoardCard)
        {
            CardHoverManager.Get.CanShowHover = true;
            InvokePickedBoardCard(pickedCard as BoardCard, hoveredFreeSlot);
        }
        else if (pickedCard is EquipmentCard)
        {
            TryUseEquipmentCard(pickedCard as EquipmentCard, equipmentCardTarget);
        }
    }

    /// <summary>
    /// Casts a ray of up to 100 units through the cursor and keeps the nearest collider the held
    /// equipment card can be executed on; returns null when there is none. The 10000 start is
    /// larger than any hit within that range.
    /// </summary>
    private GameObject TryGetEquipmentCardTarget()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits = Physics.RaycastAll(ray, 100.0f);

        if (hits == null || hits.Length == 0)
        {
            return null;
        }

        float closest = 10000.0f;
        GameObject closest_go = null;

        foreach (var hit in hits)
        {
            if ((pickedCard as EquipmentCard).CanBeExecutedOn(hit.collider.gameObject) == true)
            {
                if (hit.distance < closest)
                {
                    closest_go = hit.collider.gameObject;
                    closest = hit.distance;
                }
            }
        }

        return closest_go;
    }

    /// <summary>
    /// This will returned, if any, the touched slot on the hero portrait or an ally card.
    /// </summary>
    /// <returns>The manual target.</returns>
    private GameObject PickManualTarget()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits = Physics.RaycastAll(ray, 100.0f);

        if (hits == null || hits.Length == 0)
        {
            return null;
        }

        float closest = 10000.0f;
        GameObject closest_go = null;

        // Any IMustTarget behaviour of this card that accepts a collider makes that collider a
        // candidate; the nearest one wins.
        BoardCard invokedCard = cardNeedingTarget as BoardCard;

        foreach (var hit in hits)
        {
            foreach (var behaviour in invokedCard.EventBehaviours)
            {
                if (behaviour is IMustTarget must_target && must_target.IsTargetValid(hit.collider.gameObject) == true)
                {
                    if (hit.distance < closest)
                    {
                        closest_go = hit.collider.gameObject;
                        closest = hit.distance;
                    }
                }
            }
        }

        return closest_go;
    }

    /// <summary>
    /// The drop depth comes from the depth recorded at pick time, while the height is fixed by
    /// PickedCardYOffset.
    /// </summary>
    private void MovePickedCard()
    {
        Vector3 cur_screen_point = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 new_position = Camera.main.ScreenToWorldPoint(cur_screen_point);

        new_position.y = OptionsManager.Instance.PickedCardYOffset;

        pickedCard.transform.position = new_position;

        // The board tracks the hovered free slot; copying it each frame leaves the drop with the
        // last one seen.
        hoveredFreeSlot = OwnerBoardCards.HoveredFreeSlot;
    }

    /// <summary>
    /// Ends the summon phase successfully; the handler is disconnected while effects run, so the
    /// button cannot interrupt them.
    /// </summary>
    private void OnAttackButtonClicked()
    {
        HasClickedOnAttackButton = true;
        CallOnCompleted(true);
    }

    /// <summary>
    /// Final step of an equipment play: the card is used, the play state is cleared, and the attack
    /// button, hover and condition refresh are restored for the next pick.
    /// </summary>
    private void OnEquipmentCardEffectCompleted(object sender, ResultCompletionEventArgs e)
    {
        if (EquipmentCardPlayed != null)
        {
            Board.Get.GetDeck(PlayerType).Hand.RemoveCard(EquipmentCardPlayed);
            EquipmentCardPlayed.OnUse();
        }
        EquipmentCardPlayed = null;
        EquipmentCardPlayedTarget = null;
        EndSwapOrInvoke();
        HUDAttackButton.Get.OnAttackButtonClicked += OnAttackButtonClicked;
        CheckIfCardConditionCheckerValuesMustBeUpdated();
        CardHoverManager.Get.CanShowHover = true;
    }

    /// <summary>
    /// Runs after the battlecry effect, or at once when there is none, then attaches the card and
    /// queues the Battlecry event.
    /// </summary>
    private void OnInvocationEffectCompleted(object sender, ResultCompletionEventArgs e)
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Battlecry);
        AttachCardToSlot(pickedCard as BoardCard, CardEventBehaviourType.Battlecry);
        CheckIfCardConditionCheckerValuesMustBeUpdated();
    }

    /// <summary>
    /// The event is not fired here; it waits for the slot's OnSummonEnded so listeners see the card
    /// already on the board.
    /// </summary>
    private void AttachCardToSlot(BoardCard board_card, CardEventBehaviourType event_type)
    {
        eventToPropagateAfterCardAttachment = event_type;

        hoveredFreeSlot.AttachCard(board_card);
        hoveredFreeSlot.OnSummonEnded += PropagateEventAfterCardAttach;
    }

    private void PropagateEventAfterCardAttach()
    {
        // Unsubscribes first so a later summon on the same slot does not fire this event again.
        hoveredFreeSlot.OnSummonEnded -= PropagateEventAfterCardAttach;

        // While a manual target is pending, the state must stay PickTarget so the target click is
        // still handled.
        if (!cardMustPickTarget)
        {
            InvocationRoutineState = InvocationState.WaitAnimation;
        }

        CoroutineHelper.Get.BeginExecute(PropagateCardEventRoutine(eventToPropagateAfterCardAttachment, pickedCard), OnPropagateEventCompleted);
    }

    /// <summary>
    /// Yields each routine of the propagation in turn, so CoroutineHelper runs them in order before
    /// calling OnPropagateEventCompleted.
    /// </summary>
    private IEnumerable<Routine> PropagateCardEventRoutine(CardEventBehaviourType event_type, Card instigator)
    {
        foreach (Routine routine in Board.Get.PropagateEvent(event_type, instigator, true))
        {
            yield return routine;
        }

        yield break;
    }

    private void OnPropagateEventCompleted(object sender, ResultCompletionEventArgs e)
    {
        // During target picking, the attack button and the state are restored by OnApplyCompleted
        // instead.
        if (!cardMustPickTarget)
        {
            HUDAttackButton.Get.OnAttackButtonClicked += OnAttackButtonClicked;
            InvocationRoutineState = InvocationState.Invocation;
        }
        EndSwapOrInvoke();
    }

    /// <summary>
    /// Clears the per-card state; only the user can pick with the mouse again, and the hand is
    /// hidden. The AI invokes its next card now, or, while its target effects run, defers that to
    /// OnAIEffectFinished.
    /// </summary>
    private void EndSwapOrInvoke()
    {
        canPickCard = PlayerType == PLAYER_TYPE.User;
        pickedCard = null;
        originalBoardCardSlot = null;
        hoveredFreeSlot = null;
        handSpline = null;

        Board.Get.UpdatePlayableEffects();

        Board.Get.GetDeck(PlayerType).Hand.IsVisible = false;
        if (PlayerType == PLAYER_TYPE.AI == true)
        {
            if (effectAIFinished)
            {
                CardInvocator.InvokeNextCard();
            }
            else
            {
                endSwapOrInvokeWaitingEffect = true;
            }
        }
    }

    /// <summary>
    /// Rejects the pick during Ready, on objects with no BoardCard above them and on the opponent's
    /// cards; a hand card must also pass CanBeInvoked, and its failure reason is shown.
    /// </summary>
    private bool TryPickBoardCard(GameObject picked_go)
    {
        if (BattleManager.Get.CurrentPhase == BattlePhase.Ready)
        {
            return false;
        }
        BoardCard board_card = picked_go.GetComponentInParent<BoardCard>();
        if (board_card == null)
        {
            return false;
        }
        if (board_card.Owner != PlayerType)
        {
            return false;
        }

        var deck = Board.Get.GetDeck(PlayerType);

        if (board_card.Location.InHand() == true)
        {
            string failure_reason = string.Empty;
            if (board_card.CanBeInvoked(ref failure_reason) == false)
            {
                HUDManager.Get.DisplayErrorMessage(failure_reason);
                return false;
            }
        }

        pickedCard = board_card;

        handSpline = pickedCard.GetComponentInParent<HandSpline>();
        if (handSpline != null)
        {
            handSplineCardIndex = handSpline.RemoveCard(pickedCard);
            CardHoverManager.Get.HideHoverCard();
        }
        else if (pickedCard.Location == CARD_LOCATION.Hand)
        {
            pickedCard = null;
            return false;
        }

        // Depth at pick time, reused by MovePickedCard so the card stays at the same distance
        // while dragged.
        screenPoint = Camera.main.WorldToScreenPoint(picked_go.transform.position);

        // While a board card is held, only the owner's side can be hit as an empty-slot target.
        EnableCardAndSlotCollisions(CARD_TARGET_BOARD_SIDE.Owner, CARD_TARGET_KIND.EmptySlot);
        CardHoverManager.Get.CanShowHover = false;

        return true;
    }

    /// <summary>
    /// Picks an equipment card from the player's own hand: cards of the other player and location
    /// cards already in play are refused, CanBeInvoked must pass, and a card outside a hand throws.
    /// Collisions are then enabled for the side and kind the card's data targets.
    /// </summary>
    private bool TryPickEquipmentCard(GameObject picked_go)
    {
        EquipmentCard equipment_card = picked_go.GetComponentInParent<EquipmentCard>();
        if (equipment_card == null)
        {
            return false;
        }
        // A location card in play is not picked again.
        if (equipment_card.Owner != PlayerType || equipment_card.Location == CARD_LOCATION.Location)
        {
            return false;
        }

        var deck = Board.Get.GetDeck(PlayerType);

        string failure_reason = string.Empty;
        if (equipment_card.CanBeInvoked(ref failure_reason) == false)
        {
            HUDManager.Get.DisplayErrorMessage(failure_reason);
            return false;
        }

        pickedCard = equipment_card;
        handSpline = pickedCard.GetComponentInParent<HandSpline>();

        if (handSpline == null)
        {
            throw new System.InvalidOperationException("Picked card wasn't in a hand???");
        }

        handSplineCardIndex = handSpline.RemoveCard(pickedCard);
        CardHoverManager.Get.HideHoverCard();

        pickedCard.transform.parent = null;
        screenPoint = Camera.main.WorldToScreenPoint(picked_go.transform.position);

        EquipmentCardData equipment_data = equipment_card.CardData as EquipmentCardData;
        EnableCardAndSlotCollisions(equipment_data.TargetBoardSide, equipment_data.TargetKind);
        CardHoverManager.Get.CanShowHover = false;

        return true;
    }

    /// <summary>
    /// Each side is enabled only if the target side includes it: slots for EmptySlot or
    /// MinionAndSlot, minions and hero as the extensions allow; a side that is not included is
    /// fully disabled. With Owner, the opposite side gets all three flags false.
    /// </summary>
    private void EnableCardAndSlotCollisions(CARD_TARGET_BOARD_SIDE target_board_side, CARD_TARGET_KIND target_kind)
    {
        if (CardTargetOwnerTypeExtensions.ValidateSide(target_board_side, CARD_TARGET_BOARD_SIDE.Owner))
        {
            OwnerBoardCards.ToggleCardSlotsCollision( target_kind == CARD_TARGET_KIND.EmptySlot || target_kind == CARD_TARGET_KIND.MinionAndSlot,
                                                      CardTargetTypeExtensions.AcceptMinions(target_kind),
                                                      CardTargetTypeExtensions.AcceptHero(target_kind));
        }
        else
        {
            OwnerBoardCards.ToggleCardSlotsCollision(false, false, false);
        }

        if (CardTargetOwnerTypeExtensions.ValidateSide(target_board_side, CARD_TARGET_BOARD_SIDE.Opposite))
        {
            OppositeBoardCards.ToggleCardSlotsCollision(target_kind == CARD_TARGET_KIND.EmptySlot || target_kind == CARD_TARGET_KIND.MinionAndSlot,
                                                        CardTargetTypeExtensions.AcceptMinions(target_kind),
                                                        CardTargetTypeExtensions.AcceptHero(target_kind));
        }
        else
        {
            OppositeBoardCards.ToggleCardSlotsCollision(false, false, false);
        }
    }

    private void DisableAllCardAndSlotCollisions()
    {
        OwnerBoardCards.ToggleCardSlotsCollision(false, false, false);
        OppositeBoardCards.ToggleCardSlotsCollision(false, false, false); ;
    }

    /// <summary>
    /// Only the user's plays flag a refresh, which Update performs at the next pick click.
    /// </summary>
    private void CheckIfCardConditionCheckerValuesMustBeUpdated()
    {
        if(!ItMustRefreshCardConditionCheckerValues && PlayerType == PLAYER_TYPE.User)
        {
            ItMustRefreshCardConditionCheckerValues = true;
        }
    }
    #endregion Private Methods
}
