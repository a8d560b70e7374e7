using TMPro;

public class CardEffectInstantiateTextMeshPro : CardEffectInstantiate
{
  private string text;

  public void SetText(string text)
  {
    this.text = text;
  }

  /// <summary>
  /// The text must be set through SetText before the instance is created; a prefab without
  /// TextMeshPro is left as it is.
  /// </summary>
  protected override void InstanceCreated()
  {
    TextMeshPro componentInChildren = this.instance.GetComponentInChildren<TextMeshPro>();
    if (componentInChildren == null)
      return;
    componentInChildren.text = this.text;
  }
}
