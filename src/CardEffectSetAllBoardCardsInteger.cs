/*
 * Sets an integer animator parameter to FixedInteger or to a random value. Random.Range with
 * integers excludes the upper bound, so a lower value of 1 and an upper value of 4 give 1, 2 or 3.
 */
using UnityEngine;

public class CardEffectSetAllBoardCardsInteger : CardEffectUpdateAllBoardCardsAnimator
{
  public int FixedInteger;
  public bool UseRandomInteger;
  public int RandomIntegerLowerValue;
  public int RandomIntegerUpperValue;
  public string ParameterName;

  protected override void UpdateAnimator(Animator animator)
  {
    if (this.UseRandomInteger)
      animator.SetInteger(this.ParameterName, Random.Range(this.RandomIntegerLowerValue, this.RandomIntegerUpperValue));
    else
      animator.SetInteger(this.ParameterName, this.FixedInteger);
  }
}
