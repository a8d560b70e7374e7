/*
 * Shows a hint on a TextMeshPro as a bold localized title, then a localized description. Both keys
 * are built from the hint string, so "Fury" reads UCG_HintFuryTitle and UCG_HintFuryDesc.
 */
using SynoNix;
using TMPro;
using UnityEngine;

  [ExecuteInEditMode]
  public class CardEffectHint : MonoBehaviour
  {
    public GameObject PlaneGameObject;
    public TextMeshPro TextMesh;

    public void Update()
    {
    }

    public void Initialize(string hint)
    {
      this.TextMesh.text = StringHelper.SafeFormat("<b>{0}</b> : {1}", LocalizationManager.GetLocalizedText("UCG_Hint" + hint.ToString() + "Title"), LocalizationManager.GetLocalizedText("UCG_Hint" + hint.ToString() + "Desc"));
    }
  }
