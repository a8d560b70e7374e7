// Stand-in for TextMesh Pro: text components keep their text and style; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		public string text = "";

		public void SetCharArray(char[] sourceText) { text = new string(sourceText); }
	}

	// World-space text.
	public class TextMeshPro : TMP_Text { }

	// Canvas text.
	public class TextMeshProUGUI : TMP_Text { }
}
