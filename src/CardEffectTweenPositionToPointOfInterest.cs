/*
 * Moves ObjectToMove in world space toward the fury or life text on the board playground of the
 * parent card's owner.
 */
using DG.Tweening;
using UnityEngine;

public class CardEffectTweenPositionToPointOfInterest : CardEffectTween
{
  public Transform ObjectToMove;
  public CardEffectTweenPositionToPointOfInterest.POI PointOfInterest;

  protected override void StartTween()
  {
    // Stays at the world origin if PointOfInterest matches neither case.
    Vector3 endValue = Vector3.zero;
    // A User owner selects the player playground; any other owner selects the opponent's.
    BoardPlayground boardPlayground = this.ParentCard.Owner == PLAYER_TYPE.User ? Board.Get.PlayerBoardPlayground : Board.Get.OpponentBoardPlayground;
    switch (this.PointOfInterest)
    {
      case CardEffectTweenPositionToPointOfInterest.POI.PlayerFury:
        endValue = boardPlayground.FuryText.transform.position;
        break;
      case CardEffectTweenPositionToPointOfInterest.POI.PlayerHealth:
        endValue = boardPlayground.LifeText.transform.position;
        break;
    }
    // The false argument turns off DOTween's integer snapping.
    this.ObjectToMove.DOMove(endValue, this.TweenDuration, false);
  }

  public enum POI
  {
    PlayerFury,
    PlayerHealth,
  }
}
