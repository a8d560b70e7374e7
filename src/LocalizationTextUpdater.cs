//Unity
using UnityEngine;
using UnityEngine.UI;      //Use this when you use UI (Old Unity UI system).
using TMPro;

public class LocalizationTextUpdater : MonoBehaviour
{
    private void Awake()
    {
        Refresh();
    }

    /// <summary>
    /// Uses the component's current text as the id and replaces it with the translation. It tries
    /// TextMeshProUGUI, then TextMeshPro, then legacy Text, and stops at the first one found. A
    /// second call looks up the already translated text, which comes back unchanged unless it is
    /// itself an id.
    /// </summary>
    public void Refresh()
	{
		TextMeshProUGUI text_tmp = GetComponent<TextMeshProUGUI>();
		if (text_tmp)
		{
			text_tmp.SetCharArray(LocalizationManager.GetLocalizedText(text_tmp.text).ToCharArray());
            return;
		}

		TextMeshPro text_tmp_pro = GetComponent<TextMeshPro>();
		if (text_tmp_pro)
		{
			text_tmp_pro.SetCharArray(LocalizationManager.GetLocalizedText(text_tmp_pro.text).ToCharArray());
			return;
       	}

		Text text_ugui = GetComponent<Text>();
		if (text_ugui)
		{
			text_ugui.text = LocalizationManager.GetLocalizedText(text_ugui.text);
			Debug.LogWarning( string.Format("Please use a TextMestPro instead of a generic Text control : {0}, \"{1}\"", gameObject.name, text_ugui.text) );
			return;
        }
	}
}
