/*
 * Builds the deck builder scene in code: a sound bank root, the texture generator rig, and a
 * canvas carrying DeckBuilderSceneController. The controller's link fields and button listeners
 * are filled with the UI objects created here. The library and deck zones each get 30 slots tagged
 * DeckBuilderSlot and a card prefab from CardPrefab. Roots are created asleep and Make.Wake at the
 * end activates them, so the components' Awake calls see their links already set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

// Scene 02_DeckBuilder: the library (30 slots a page) and the deck (30 slots), the deck buttons,
// mana sliders and filters, the zoom overlay and the question panel.
public static class DeckBuilderScene
{
	/// <summary>
	/// Both the slot count of each zone and the maximum of every mana slider.
	/// </summary>
	const int SlotCount = 30;

	public static void Build()
	{
		Persistent.Bank(Make.Add<DeckAudioBank>(Make.SceneRoot("DeckAudioBank", "AudioBank")).SoundBank);
		MapScene.TextureGeneratorRig();
		GameObject canvas = Make.Canvas("Canvas");
		// Build.Canvas takes no tag, so the tag is set afterwards.
		canvas.tag = "DeckBuilderSceneController";
		DeckBuilderSceneController controller = Make.Add<DeckBuilderSceneController>(canvas);
		controller.SelectedDeckTextLink = Make.TextUI(canvas, "SelectedDeck");
		controller.DeckCardCountTextLink = Make.TextUI(canvas, "DeckCardCount");
		// The curve rises to 0.2 at time 0.1 and returns to 0 at 0.2.
		controller.CancelUseScaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 0.2f), new Keyframe(0.2f, 0));
		controller.SaveButtonLink = Make.ButtonUI(canvas, "Save", "deck_button_save", controller.OnSaveDeckButton);
		Make.ButtonUI(canvas, "Reset", "deck_button_reset", controller.OnResetDeckButton);
		Make.ButtonUI(canvas, "Clear", "deck_button_clear", controller.OnClearDeckButton);
		Make.ButtonUI(canvas, "Exit", "deck_button_exit", controller.OnExitButton);
		Make.ButtonUI(canvas, "PreviousPage", "deck_button_previous_page", controller.OnPreviousLibraryPage);
		Make.ButtonUI(canvas, "NextPage", "deck_button_next_page", controller.OnNextLibraryPage);
		Make.ButtonUI(canvas, "SortByMana", "deck_button_sort_mana", controller.OnManaFilter);
		Make.ButtonUI(canvas, "SortByAttack", "deck_button_sort_attack", controller.OnAttackFilter);
		Make.ButtonUI(canvas, "SortByHealth", "deck_button_sort_health", controller.OnHealthFilter);
		for (int i = 1; i <= 4; i++)
		{
			// The loop variable is copied so each lambda keeps its own deck number 1 to 4;
			// capturing i directly would give every button 5.
			int slot = i;
			controller.DeckButtonList.Add(Make.ButtonUI(canvas, "Deck_" + i, "menu_button_deck_" + i, () => controller.OnDeckButton(slot)));
		}
		// Cards per mana cost in the deck (7 = 7 and more), and the library filter by cost (-1 = all).
		for (int cost = 0; cost <= 7; cost++)
		{
			// Eight sliders, for costs 0 to 7.
			ManaSlider slider = Make.Add<ManaSlider>(Make.UI(canvas, "Mana_" + cost));
			slider.SliderControl = Make.Add<Slider>(slider.gameObject);
			slider.SliderControl.maxValue = SlotCount;
			slider.ValueText = Make.TextUI(slider.gameObject, "Value");
			controller.ManaSliderList.Add(slider);
		}
		for (int cost = -1; cost <= 7; cost++)
		{
			// Copied for the same capture reason as slot above: the buttons pass -1 to 7.
			int filter = cost;
			Button button = Make.ButtonUI(canvas, cost < 0 ? "ManaFilter_All" : "ManaFilter_" + cost, () => controller.OnSetupManaValueFilter(filter));
			// The label is "*" for all, "7+" for 7, and the digit otherwise.
			Make.TextUI(button.gameObject, "Label", cost < 0 ? "*" : cost < 7 ? cost.ToString() : "7+");
			controller.ManaValueToggleImageTable.Add(Make.Add<Image>(Make.UI(button.gameObject, "Selected")));
		}

		GameObject library = Make.UI(canvas, "Library", 1200, 840, -300, 0);
		LibraryPanelDropZone library_zone = Make.Add<LibraryPanelDropZone>(library);
		library_zone.DeckBuilderSceneControllerLink = controller;
		library_zone.PageNumberTextLink = Make.TextUI(canvas, "PageNumber");
		library_zone.DeckBuilderLibraryCardPrefab = CardPrefab("LibraryCard", true);
		// 30 slots of 120 by 280 in rows of 10 fill the 1200 by 840 library exactly: 3 rows.
		Slots(library, 10, 120, 280);
		controller.LibraryPanelDropZoneLink = library_zone;

		GameObject deck = Make.UI(canvas, "Deck", 420, 1050, 700, 0);
		DeckPanelDropZone deck_zone = Make.Add<DeckPanelDropZone>(deck);
		deck_zone.DeckBuilderSceneControllerLink = controller;
		deck_zone.DeckCardPrefab = CardPrefab("DeckCard", false);
		// In rows of 3, 140 by 105 gives 10 rows, filling the deck's 420 by 1050.
		Slots(deck, 3, 140, 105);
		controller.DeckPanelDropZoneLink = deck_zone;

		// The zoom overlay; the drag image must be its direct child.
		GameObject zoomed = Make.UI(canvas, "ZoomedCard", 1920, 1080);
		ZoomedPanelCard zoom = Make.Add<ZoomedPanelCard>(zoomed);
		zoom.ZoomCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1));
		zoom.ZoomImageLink = Make.Add<Image>(Make.UI(zoomed, "ZoomImage"));
		zoom.DragImageLink = Make.Add<Image>(Make.UI(zoomed, "DragImage"));
		for (int i = 0; i < 4; i++)
		{
			GameObject hint = Make.UI(zoomed, "Hint_" + i, 400, 80);
			zoom.HintSpriteTable.Add(hint);
			zoom.HintTextComponentTable.Add(Make.TextUI(hint, "Text"));
		}
		controller.ZoomedCardLink = zoom;

		GameObject question = Make.UI(canvas, "QuestionPanel", 800, 400);
		QuestionPanel panel = Make.Add<QuestionPanel>(question);
		panel.MessageText = Make.TextUI(question, "Message");
		panel.LeftButton = Make.ButtonUI(question, "Left", controller.OnQuestionLeftButton);
		panel.LeftButtonText = Make.TextUI(panel.LeftButton.gameObject, "Label");
		panel.RightButtonText = Make.TextUI(Make.ButtonUI(question, "Right", controller.OnQuestionRightButton).gameObject, "Label");
		// One message key per enum name, lowercased after "deck_question_".
		foreach (string type in Enum.GetNames(typeof(QUESTION_PANEL_TYPE)))
		{
			panel.MessageIdTable[type] = "deck_question_" + type.ToLowerInvariant();
		}
		controller.QuestionPanelLink = panel;

		controller.DialogManagerLink = MapScene.Dialog(canvas);
		controller.IntroductionTutorialData = MapScene.Tutorial(TUTORIAL_TYPE.DeckBuilderIntroduction, "dialog_tuto-deck-intro");
		Make.Wake();
	}

	// Slots in rows of that many, hierarchy order = display order.
	static void Slots(GameObject zone, int columns, float width, float height)
	{
		// With the centred pivot, the library's rect is x -600, y -420. Slot 0 lands at (-540,
		// 280) and slot 29 at (540, -280).
		Rect area = ((RectTransform)zone.transform).rect;
		for (int i = 0; i < SlotCount; i++)
		{
			float x = area.x + (i % columns + 0.5f) * width;
			float y = -area.y - (i / columns + 0.5f) * height;
			// Each slot is 10 pixels narrower and 5 shorter than its cell, leaving gaps.
			GameObject slot = Make.UI(zone, "Slot", width - 10, height - 5, x, y);
			slot.tag = "DeckBuilderSlot";
			Make.Add<PanelSlot>(slot);
		}
	}

	static GameObject CardPrefab(string name, bool library)
	{
		GameObject go = Engine.NewPrefab(name);
		Make.Add<RectTransform>(go);
		Make.Add<CanvasGroup>(go);
		// The cast gives both branches of the conditional a common type.
		DraggableCardInterface card = library ? Make.Add<DraggableLibraryCard>(go) : (DraggableCardInterface)Make.Add<DraggableDeckBuilderCard>(go);
		card.CardImageLink = Make.Add<Image>(go);
		if (library)
		{
			DraggableLibraryCard library_card = (DraggableLibraryCard)card;
			library_card.CountTextLink = Make.TextUI(go, "Count");
			library_card.NewlyImageLink = Make.Add<Image>(Make.UI(go, "New"));
		}
		return go;
	}
}
