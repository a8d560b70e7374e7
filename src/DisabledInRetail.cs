/*
 * Switches off its own GameObject on Awake, keeping the object inactive.
 */
using UnityEngine;
using UnityEngine.UI;
public class DisabledInRetail : MonoBehaviour
{
  public DisabledInRetail()
  {
  }
  private void Awake()
  {
    this.gameObject.SetActive(false);
  }
}
