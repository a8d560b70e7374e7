/*
 * Moves one card from a deck into its owner's hand as a timed routine. Execute gets the card from
 * GetActiveCard, which subclasses can override. Under fast draft the card snaps straight into
 * place; otherwise the deck's draw animation plays and the card is tweened onto a new hand spline
 * follower, then attached. Normal draws complete when the tween ends. Initial-draft draws complete
 * when the countdown in Update runs out, so their tween may still be running when the next routine
 * starts.
 */
using UnityEngine;
using DG.Tweening;
using SynoNix;

public class DrawCardRoutine : Routine
{
    protected readonly Deck CurrentDeck;
    protected readonly bool ItIsInitialDraft;
    protected HandSplineFollower CardHandSplineFollower;
    /// <summary>
    /// This countdown, in seconds, is used only for initial-draft draws and is set from the
    /// animation options in Execute.
    /// </summary>
    protected float CurrentTimer;
    protected bool TimerIsStarted;

    private Card DrawnCard;

    public DrawCardRoutine(Deck deck, bool is_initial_draft)
    {
        CurrentDeck = deck;
        ItIsInitialDraft = is_initial_draft;
    }

    public override void Update()
    {
        base.Update();

        if (TimerIsStarted)
        {
            CurrentTimer -= Time.deltaTime;

            if (CurrentTimer <= 0)
            {
                OnEndAnimDraw();
                CallOnCompleted(true);
            }
        }
    }

    public override void Execute()
    {
        base.Execute();

        // A full hand ends the routine without drawing, so no card leaves the deck.
        if (CurrentDeck.Hand.IsFull)
        {
            CallOnCompleted(true);
            return;
        }

        DrawnCard = GetActiveCard();

        if (DrawnCard != null)
        {
            BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.DrawCard);
            // Reserves the hand position the card will fly to; OnEndAnimDraw and OnTweenComplete
            // both use it.
            CardHandSplineFollower = CurrentDeck.Hand.HandSpline.PrepareFollowerForNewCard(true);

            if (Singleton<CheatManager>.Instance.FastDraft)
            {
                DrawnCard.transform.CopyTransform(CardHandSplineFollower.transform);
                OnTweenComplete();
                CallOnCompleted(true);
            }
            else
            {
                if (!ItIsInitialDraft)
                {
                    // Normal draws wait for the deck animation's end event. OnEndAnimDraw removes
                    // this handler, so it runs only once.
                    CurrentDeck.AnimationController.OnEndAnimDraw += OnEndAnimDraw;
                }
                else
                {
                    CurrentTimer = Singleton<OptionsManager>.Instance.AnimationOptions.InitialDraftCompleteDrawCardTimer;
                    TimerIsStarted = true;
                }

                float draw_speed = !ItIsInitialDraft ? 2.0f : Singleton<OptionsManager>.Instance.AnimationOptions.InitialDraftDrawAnimatorSpeed;
                CurrentDeck.AnimationController.TriggerDrawAnimation(DrawnCard, draw_speed);
            }
        }
        else
        {
            CallOnCompleted(true);
        }
    }

    /// <summary>
    /// This hook decides where the card comes from. Returning null ends the routine with nothing
    /// drawn.
    /// </summary>
    public virtual Card GetActiveCard()
    {
        return CurrentDeck.DrawCard();
    }

    private void OnEndAnimDraw()
    {
        // In the initial-draft path no handler was added, and removing a handler that is not there
        // does nothing.
        CurrentDeck.AnimationController.OnEndAnimDraw -= OnEndAnimDraw;

        DrawnCard.transform.DOMove(CardHandSplineFollower.transform.position, Singleton<OptionsManager>.Instance.AnimationOptions.DrawTweenDuration);
        // Only the rotation tween's completion continues the flow; the move tween shares its
        // duration.
        DrawnCard.transform.DORotate(CardHandSplineFollower.transform.rotation.eulerAngles, Singleton<OptionsManager>.Instance.AnimationOptions.DrawTweenDuration).OnComplete(OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        CurrentDeck.Hand.HandSpline.AttachCard(DrawnCard, CardHandSplineFollower);
        CurrentDeck.Hand.AddCard(DrawnCard);

        // An initial-draft draw already reported completion from Update when its timer ran out, so
        // it is not reported again here.
        if (!ItIsInitialDraft)
        {
            CallOnCompleted(true);
        }
    }

    public override string ToString()
    {
        return "DrawCardRoutine : " + CurrentDeck.Owner.ToString() + " - " + CurrentDeck.Location.ToString();
    }
}
