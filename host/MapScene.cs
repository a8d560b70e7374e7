/*
 * Builds the map scene: its audio bank, the scene manager with its four tutorials, the texture
 * rig, a scrollable map whose content holds five zones, one event panel shared by every zone, the
 * menu HUD, and the dialog box, then wakes it all. For each zone, Zone makes a clickable button, a
 * hover panel with the zone's progression, and a zoomed view with four events. Each event gets the
 * paths of its regular and expert battle data. Dialog, Question, OptionPanel, Tutorial and
 * TextureGeneratorRig are public because IngameScene builds the same pieces with them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

// Scene 01_Map: five zones of four events each, the panel of the chosen event, the menu HUD with
// its deck, main menu, options, code (transmedia) and quit panels.
public static class MapScene
{
	public static void Build()
	{
		Persistent.Bank(Make.Add<MenuAudioBank>(Make.SceneRoot("MenuAudioBank", "AudioBank")).SoundBank);
		MapSceneManager scene_manager = Make.Add<MapSceneManager>(Make.SceneRoot("MapSceneManager", "MapSceneManager"));
		// Tutorial only pairs the type with the prefix of its dialog entries.
		scene_manager.IntroductionTutorialData = Tutorial(TUTORIAL_TYPE.MapIntroduction, "dialog_tuto-map-intro");
		scene_manager.ZoneTutorialData = Tutorial(TUTORIAL_TYPE.MapZone, "dialog_tuto-map-zone");
		scene_manager.NewCardsUnlockedTutorialData = Tutorial(TUTORIAL_TYPE.NewCardsUnlocked, "dialog_tuto-map-newcards");
		scene_manager.OneCardUnlockedTutorialData = Tutorial(TUTORIAL_TYPE.OneCardUnlocked, "dialog_tuto-map-onecard");
		TextureGeneratorRig();

		GameObject canvas = Make.Canvas("Canvas");
		// The map is a 1920 by 1080 viewport over a 2302 by 1296 content, so there is room to
		// scroll; the normalized positions of 0.5 centre it.
		GameObject map_object = Make.UI(canvas, "Map", 1920, 1080);
		map_object.tag = "MAP";
		ScrollRect scroll = Make.Add<ScrollRect>(map_object);
		scroll.horizontalNormalizedPosition = 0.5f;
		scroll.verticalNormalizedPosition = 0.5f;
		ScrollRectController scroller = Make.Add<ScrollRectController>(map_object);
		// The zoom factor rises from 0 at time 0 to 1 at time 0.5.
		scroller.ZoomFactorCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1));
		Make.Add<Map>(map_object).ScrollRectControllerLink = scroller;
		GameObject content = Make.UI(map_object, "Content", 2302, 1296);

		// The event panel is 600 by 400, placed 600 units right of the canvas centre.
		GameObject event_panel = Make.UI(canvas, "EventPanel", 600, 400, 600, 0);
		event_panel.tag = "MapEventPanelObject";
		MapZoneEventContentDisplayer event_content = Make.Add<MapZoneEventContentDisplayer>(event_panel);
		event_content.RootObjectLink = Make.UI(event_panel, "Root", 600, 400);
		event_content.NameTextLink = Make.TextUI(event_content.RootObjectLink, "Name");
		event_content.DesciptionTextLink = Make.TextUI(event_content.RootObjectLink, "Description");
		event_content.BossImageLink = Make.Add<Image>(Make.UI(event_content.RootObjectLink, "Boss"));
		// Blank placeholder art for the event states and, below, the boss of each zone's last event.
		event_content.LockSprite = new Sprite();
		event_content.UnlockSprite = new Sprite();
		event_content.CompletedSprite = new Sprite();
		event_content.FullyCompletedSprite = new Sprite();
		Make.ButtonUI(event_content.RootObjectLink, "RegularBattle", "menu_button_regular_battle", event_content.OnStartRegularBattle);
		// Only the expert button is kept as a link; the regular one is just wired to its handler.
		event_content.ExpertButtonLink = Make.ButtonUI(event_content.RootObjectLink, "ExpertBattle", "menu_button_expert_battle", event_content.OnStartHardBattle);

		for (int z = 0; z < 5; z++)
		{
			// Zones zigzag left to right: z 0 at (-920, -150), z 1 at (-460, 150), z 2 at (0,
			// -150), up to z 4 at (920, -150).
			Zone(content, scroller, event_content, z, -920 + 460 * z, z % 2 == 0 ? -150 : 150);
		}

		Hud(canvas);
		scene_manager.DialogManagerLink = Dialog(canvas);
		Make.Wake();
	}

	static void Zone(GameObject content, ScrollRectController scroller, MapZoneEventContentDisplayer event_content, int z, float x, float y)
	{
		GameObject button = Make.UI(content, "Zone_" + z, 300, 200, x, y);
		button.tag = "MAP_ZONE_BUTTON";
		MapZone zone = Make.Add<MapZone>(button);
		zone.ZoneIndex = z;
		zone.MapRectTransformLink = (RectTransform)content.transform;
		zone.ScrollRectControllerLink = scroller;
		zone.ZoneButtonLink = Make.Add<Button>(button);
		// The gizmo is half the size of the zone view (1151 by 648) and shares its centre.
		zone.ZoomGizmoTransform = (RectTransform)Make.UI(content, "ZoomGizmo_" + z, 575.5f, 324, x, y).transform;
		// The label key carries the zone index, e.g. menu_zone_2_name for z 2.
		Make.Label(button, "Name", "menu_zone_" + z + "_name");

		// The hover panel with the zone's progression.
		zone.UnlockedPanelObjectLink = Make.UI(button, "InfoPanel", 400, 260, 0, 230);
		// The hover panel sits 230 units above the zone button's centre.
		MapZoneProgressionDisplayer progression = Make.Add<MapZoneProgressionDisplayer>(zone.UnlockedPanelObjectLink);
		progression.MapZoneLink = zone;
		progression.ZoneNameTextLink = Make.TextUI(zone.UnlockedPanelObjectLink, "Name");
		progression.ZoneDescriptionTextLink = Make.TextUI(zone.UnlockedPanelObjectLink, "Description");
		progression.PercentTextLink = Make.TextUI(zone.UnlockedPanelObjectLink, "Percent");
		progression.BackgroundDiagramImage = Make.Add<Image>(Make.UI(zone.UnlockedPanelObjectLink, "Diagram"));
		progression.PercentDiagramImage = Make.Add<Image>(Make.UI(zone.UnlockedPanelObjectLink, "DiagramFill"));
		// Filled lets the fill amount draw the percentage as part of the diagram.
		progression.PercentDiagramImage.type = Image.Type.Filled;
		progression.LockerImage = Make.Add<Image>(Make.UI(zone.UnlockedPanelObjectLink, "Locker"));

		// The zoomed zone with its events.
		GameObject view = Make.UI(content, "ZoneView_" + z, 1151, 648, x, y);
		// The zoomed view is centred on the zone's own button.
		zone.EventPanelObjectLink = view;
		MapZoneEventDisplayer displayer = Make.Add<MapZoneEventDisplayer>(view);
		displayer.MapZoneLink = zone;
		displayer.ScrollRectControllerLink = scroller;
		displayer.EventContentDisplayerLink = event_content;
		displayer.ZoomedImage = Make.Add<Image>(view);
		for (int e = 0; e < 4; e++)
		{
			// Four 80 by 80 events in a row at x -300, -100, 100 and 300.
			GameObject event_object = Make.UI(view, "Event_" + e, 80, 80, -300 + 200 * e, 0);
			Make.Add<Image>(event_object);
			MapZoneEvent map_event = Make.Add<MapZoneEvent>(event_object);
			map_event.EventIndex = e;
			map_event.RegularBattleDataName = new FilePath("prefab", "Battles") { Filepath = string.Format("Battles/battle_{0}_{1}.prefab", z, e) };
			map_event.ExpertBattleDataName = new FilePath("prefab", "Battles") { Filepath = string.Format("Battles/battle_{0}_{1}_expert.prefab", z, e) };
			// Only the fourth event, e 3, gets a boss sprite; the others keep null.
			map_event.BossSprite = e == 3 ? new Sprite() : null;
			map_event.EventContentDisplayerLink = event_content;
			Make.Add<Button>(event_object).onClick.AddListener(map_event.OnClic);
		}
	}

	static void Hud(GameObject canvas)
	{
		GameObject go = Make.UI(canvas, "MenuHud", 1920, 1080);
		MenuHud hud = Make.Add<MenuHud>(go);
		hud.ProgressionText = Make.TextUI(go, "ProgressionText");
		hud.DeckIndexText = Make.TextUI(go, "DeckIndexText");
		Make.ButtonUI(go, "DeckButton", "menu_button_decks", hud.OnDeckPanelClic);
		Make.ButtonUI(go, "MenuButton", "menu_button_menu", hud.OnOptionPanelClic);

		hud.DeckPanelLink = Make.UI(go, "DeckPanel", 400, 600);
		for (int i = 0; i < 5; i++)
		{
			// Each lambda needs its own copy: all of them capturing i would see its final value,
			// 5, and every button would select deck 5.
			int slot = i;
			// Deck_0 shows menu_button_deck_default; Deck_1 to Deck_4 show menu_button_deck_1 to
			// menu_button_deck_4.
			Make.ButtonUI(hud.DeckPanelLink, "Deck_" + i, i == 0 ? "menu_button_deck_default" : "menu_button_deck_" + i, () => hud.OnSelectDeck(slot));
		}
		Make.ButtonUI(hud.DeckPanelLink, "EditDeck", "menu_button_edit_deck", hud.OnEditDeckClic);

		hud.MainMenuPanelLink = Make.UI(go, "MainMenuPanel", 400, 600);
		Make.ButtonUI(hud.MainMenuPanelLink, "Options", "menu_button_options", hud.OnOptionClic);
		Make.ButtonUI(hud.MainMenuPanelLink, "Codes", "menu_button_codes", hud.OnTransmediaClic);
		Make.ButtonUI(hud.MainMenuPanelLink, "Credits", "menu_button_credits", hud.OnCreditClic);
		Make.ButtonUI(hud.MainMenuPanelLink, "Quit", "menu_button_quit", hud.OnExitClic);

		hud.QuitConfirmationPanelLink = Question(go, "QuitConfirmationPanel", "menu_quit_question", hud.OnConfirmExitClic, hud.OnCancelExitClic);

		MenuPanelOption option = OptionPanel(go);
		hud.OptionPanelLink = option.gameObject;
		// The map's option panel adds the language buttons and the progression reset to the shared
		// sliders and toggle.
		option.LanguagePanelLink = Make.UI(hud.OptionPanelLink, "LanguagePanel");
		// The handler takes the language as an int, so the enum member is cast.
		option.EnglishButtonLink = Make.ButtonUI(option.LanguagePanelLink, "English", "menu_language_english", () => option.OnSetLanguage((int)LANGUAGE_TYPE.English));
		option.FrenchButtonLink = Make.ButtonUI(option.LanguagePanelLink, "French", "menu_language_french", () => option.OnSetLanguage((int)LANGUAGE_TYPE.French));
		Make.ButtonUI(hud.OptionPanelLink, "ResetProgression", "menu_button_reset_progression", option.OnResetProgression);
		Make.ButtonUI(hud.OptionPanelLink, "Ok", "menu_ok", option.OnDoValidation);
		Make.ButtonUI(hud.OptionPanelLink, "Cancel", "menu_button_cancel", option.OnCancel);

		// Codes typed on the keyboard unlock cards.
		hud.TransmediaPanelLink = Make.UI(go, "TransmediaPanel", 800, 600);
		MenuTransmediaPanel transmedia = Make.Add<MenuTransmediaPanel>(hud.TransmediaPanelLink);
		transmedia.PanelLink = Make.UI(hud.TransmediaPanelLink, "Panel");
		transmedia.InfoTextLink = Make.Label(transmedia.PanelLink, "Info", "menu_code_info").gameObject;
		transmedia.CodeTextLink = Make.TextUI(transmedia.PanelLink, "Code");
		transmedia.CardImageLink = Make.Add<Image>(Make.UI(hud.TransmediaPanelLink, "CardImage"));
		transmedia.WinFxLink = Make.Label(hud.TransmediaPanelLink, "WinFx", "menu_code_card_unlocked").gameObject;
		transmedia.CancelButtonLink = Make.ButtonUI(hud.TransmediaPanelLink, "Cancel", "menu_button_cancel", transmedia.OnCancel);
		// Kept in the same order and length as CardToUnlockTable below.
		transmedia.CodeTable = new List<string> { "FROST", "EMBER" };
		transmedia.CardToUnlockTable = new List<string> { "card_020", "card_021" };
		transmedia.CardUnlockedClip = AUDIO_MENU_SOUND_TYPE.CardUnlocked;
		transmedia.WrongCodeClip = AUDIO_MENU_SOUND_TYPE.Cancel;
	}

	// The dialog box of the map and deck-builder tutorials; a click on the panel goes on.
	public static DialogManagerComponent Dialog(GameObject canvas)
	{
		// The dialog layer spans the full 1920 by 1080 canvas.
		GameObject go = Make.UI(canvas, "DialogManager", 1920, 1080);
		DialogManagerComponent dialog = Make.Add<DialogManagerComponent>(go);
		// The panel itself is the button, so a click anywhere on it calls OnDialogClick.
		Button panel = Make.ButtonUI(go, "DialogPanel", dialog.OnDialogClick);
		dialog.DialogPanelLink = panel.gameObject;
		// The image on the button's object serves as the speech bubble.
		dialog.BubbleImageLink = Make.Add<Image>(panel.gameObject);
		dialog.CharacterNameTextLink = Make.TextUI(panel.gameObject, "Name");
		dialog.DialogTextLink = Make.TextUI(panel.gameObject, "Text");
		return dialog;
	}

	/// <summary>
	/// A 600 by 300 panel with the localized question and Yes and No buttons; the caller stores the
	/// returned root as its panel link.
	/// </summary>
	public static GameObject Question(GameObject parent, string name, string key, UnityEngine.Events.UnityAction yes, UnityEngine.Events.UnityAction no)
	{
		GameObject go = Make.UI(parent, name, 600, 300);
		Make.Label(go, "Question", key);
		Make.ButtonUI(go, "Yes", "menu_yes", yes);
		Make.ButtonUI(go, "No", "menu_no", no);
		return go;
	}

	// The options panel's volume sliders and mute toggle; each scene adds its buttons.
	public static MenuPanelOption OptionPanel(GameObject parent)
	{
		// An 800 by 600 panel; each slider and the toggle carries its own localized label.
		GameObject go = Make.UI(parent, "OptionPanel", 800, 600);
		MenuPanelOption option = Make.Add<MenuPanelOption>(go);
		option.MusicSliderLink = Make.Add<Slider>(Make.UI(go, "MusicSlider"));
		Make.Label(option.MusicSliderLink.gameObject, "Label", "menu_music");
		option.SoundSliderLink = Make.Add<Slider>(Make.UI(go, "SoundSlider"));
		Make.Label(option.SoundSliderLink.gameObject, "Label", "menu_sound");
		option.MuteToggleLink = Make.Add<Toggle>(Make.UI(go, "Mute"));
		Make.Label(option.MuteToggleLink.gameObject, "Label", "menu_mute");
		return option;
	}

	public static TutorialData Tutorial(TUTORIAL_TYPE type, string prefix)
	{
		return new TutorialData { Type = type, DialogEntryPrefix = prefix };
	}

	// The card renderer that draws card pictures (the code panel's, the deck builder's), as in 03_Ingame.
	public static void TextureGeneratorRig()
	{
		// The rig sits 100 units along x, away from the battle board, which is laid out within x
		// -8.5 to 8.5.
		GameObject go = Make.SceneRoot("TextureGenerator");
		go.transform.position = new Vector3(100, 0, 0);
		TextureGenerator generator = Make.Add<TextureGenerator>(go);
		// Hand cards render to 256 by 356 and board cards to 256 by 256, each with a 24-bit depth
		// buffer.
		generator.RenderTextureHandCard = new RenderTexture(256, 356, 24);
		generator.RenderTextureBoardCard = new RenderTexture(256, 256, 24);
		generator.RenderCamera = Make.Add<Camera>(Make.Child(go, "RenderCamera"));
		generator.DirectionalLight = Make.Add<Light>(Make.Child(go, "DirectionalLight"));
		GameObject hand = Make.Child(Make.Child(go, "CardMeshHandAttach"), "CardMeshHandGenerator");
		TextureGeneratorCardMeshHand hand_mesh = Make.Add<TextureGeneratorCardMeshHand>(hand);
		hand_mesh.MinionShaderData = new TextureGeneratorCardMeshHand.ShaderData { Shader = Shader.Find("CardHandMinion") };
		hand_mesh.EquipmentShaderData = new TextureGeneratorCardMeshHand.ShaderData { Shader = Shader.Find("CardHandEquipment") };
		GameObject board = Make.Child(Make.Child(go, "CardMeshBoardAttach"), "CardMeshBoardGenerator");
		Make.Add<TextureGeneratorCardMeshBoard>(board).Shader = Shader.Find("CardBoard");
		// Both card meshes get a base and the attack, health and mana texts; only the hand mesh
		// also gets name, type and description texts.
		foreach (GameObject mesh in new[] { hand, board })
		{
			Prefabs.Mesh(mesh, "CardBase");
			foreach (string name in new[] { "AttackText", "HealthText", "ManaText" })
			{
				Make.Text3D(mesh, name);
			}
		}
		foreach (string name in new[] { "NameText", "TypeText", "DescriptionText" })
		{
			Make.Text3D(hand, name);
		}
	}
}
