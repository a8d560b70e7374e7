using UnityEngine;
using UnityEngine.UI;
using Make = Build;

// Scene 04_Credits: the credits text and a button back to the map.
public static class CreditsScene
{
	public static void Build()
	{
		GameObject canvas = Make.Canvas("Canvas");
		Make.Label(canvas, "Credits", "menu_credits_text");
		GoToMainMenuButton back = Make.Add<GoToMainMenuButton>(Make.UI(canvas, "BackButton", 200, 80, 0, -400));
		Make.Add<Button>(back.gameObject).onClick.AddListener(back.OnButtonClick);
		Make.Label(back.gameObject, "Label", "menu_button_back");
		Make.Wake();
	}
}
