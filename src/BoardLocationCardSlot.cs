/*
 * Holds the board's single location card and forwards card events to it. AttachCard replaces any
 * earlier card and refreshes both players' board cards around the swap.
 */
using System;
using System.Collections.Generic;
using SynoNix;
using UnityEngine;

public class BoardLocationCardSlot : MonoBehaviour
{
    #region Properties
    public EquipmentCard LocationCard
    {
        get; private set;
    }
    #endregion

    private Transform attachPoint;
    private Board parentBoard;

    #region MonoBehaviour lifecycle
    private void Awake()
    {
        // If the child is missing, the slot fails when it loads instead of on the first attach.
        attachPoint = transform.Find("AttachPoint");
        if (attachPoint == null)
        {
            throw new InvalidOperationException("Could not find AttachPoint in BoardLocationCardSlot");
        }
    }
    #endregion

    #region Public API
    public void AttachCard(EquipmentCard equipment_card)
    {
        // Only location cards are accepted, and any other card throws before the slot is changed.
        if (!(equipment_card.CardData as EquipmentCardData).IsLocation)
        {
            throw new ArgumentException("The equipment card must be a location card");
        }

        EquipmentCard previous_card = LocationCard;
        // LocationCard is cleared before the first refresh, so that refresh runs with no location
        // card set.
        LocationCard = null;
        if (previous_card != null)
        {
            Board.Get.GetBoardCards(PLAYER_TYPE.User).RefreshCardAttributes();
            Board.Get.GetBoardCards(PLAYER_TYPE.AI).RefreshCardAttributes();

            // The old card is destroyed only after both sides have been refreshed without it.
            Destroy(previous_card.gameObject);
        }

        // Snapped onto the attach point (local position and rotation reset).
        equipment_card.transform.SetParent(attachPoint, true, true);
        LocationCard = equipment_card;
        LocationCard.Location = CARD_LOCATION.Location;
        LocationCard.ReloadEventExecutors();
        // Its behaviours have no board card: they resolve sides from the owner's hero.
        foreach (ICardEventBehaviour behaviour in LocationCard.EventBehaviours)
        {
            behaviour.SetupHeroPlayerType(LocationCard.Owner);
        }

        // Both sides are refreshed again once the new card is set.
        Board.Get.GetBoardCards(PLAYER_TYPE.User).RefreshCardAttributes();
        Board.Get.GetBoardCards(PLAYER_TYPE.AI).RefreshCardAttributes();
    }

    public IEnumerable<Routine> PropagateEvent(
        CardEventBehaviourType event_type,
        Card instigator)
    {
        if (LocationCard != null)
        {
            CardEventInstigatorType instigator_type = CardEventInstigatorType.AnyCards;
            // With no instigator card, the side comes from whose turn it is, so an event on the
            // owner's turn counts as SelfPlayer.
            if (instigator == null)
            {
                instigator_type = (Board.Get.PlayerTurn == LocationCard.Owner) ?
                    CardEventInstigatorType.SelfPlayer :
                    CardEventInstigatorType.EnemyPlayer;
            }
            else
            {
                instigator_type = (instigator.Owner == LocationCard.Owner) ?
                    CardEventInstigatorType.SelfPlayer :
                    CardEventInstigatorType.EnemyPlayer;
            }

            // Because this is an iterator, nothing runs until the caller enumerates it, and it
            // yields nothing when the slot is empty.
            foreach(Routine routine in
                LocationCard.PropagateEvent(
                    instigator_type, event_type, instigator))
            {
                yield return routine;
            }
        }
    }
    #endregion
}
