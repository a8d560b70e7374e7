/*
 * Writes the text stored by SetText into the first TextMeshPro under the spawned copy. SetText
 * must come before the spawn, and the step is skipped if no TextMeshPro is found.
 */
using TMPro;

public class CardEffectInstantiateTextMeshPro : CardEffectInstantiate
{
  private string text;

  public void SetText(string text)
  {
    this.text = text;
  }

  protected override void InstanceCreated()
  {
    TextMeshPro text_mesh = this.instance.GetComponentInChildren<TextMeshPro>();
    if (text_mesh == null)
      return;
    text_mesh.text = this.text;
  }
}
