/*
 * Builds the battle scene in code: the top-down camera, the audio bank, the scene's managers, a
 * board with one playground per side, the 3D attack button, the HUD canvas with its panels, and
 * the BattleManager wired to all of them. Playground mirrors one layout by the sign of side, and
 * At and Text place its children. The canvas reuses MapScene's builders for the dialog, the
 * question panels, the option panel, the tutorials and the texture rig. BattleManager's deck links
 * are found by path, so Playground must build those children before Build looks them up.
 */
using SynoNix;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

// Scene 03_Ingame, the battle. The board lies in the x/z plane (y up, as the scripts assume) and the
// orthographic main camera looks down on it from above: the player's side is at the bottom of the
// screen (z < 0), the opponent's at the top. The roots are built inactive and woken together at the
// end, as a scene load does, so every Awake finds its fields and children set.
public static class IngameScene
{
	public static void Build()
	{
		GameObject camera_object = Make.SceneRoot("MainCamera", "MainCamera");
		// At y 20, turned 90 degrees about x, the camera looks straight down the y axis.
		camera_object.transform.position = new Vector3(0, 20, 0);
		camera_object.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = Make.Add<Camera>(camera_object);
		camera.orthographic = true;
		// Half the view's height is 6 units, so z from -6 to 6 is on screen; the player's hand,
		// the lowest object at z -5.2, fits.
		camera.orthographicSize = 6;
		Make.Add<BoardCamera>(camera_object);
		Make.Add<CameraShake>(camera_object);

		// Bank fills the new bank with one named clip per enum member before anything can ask for
		// a sound.
		Persistent.Bank(Make.Add<IngameAudioBank>(Make.SceneRoot("IngameAudioBank", "AudioBank")).SoundBank);
		Make.Add<PickingManager>(Make.SceneRoot("PickingManager"));
		// The battle's routines run on it, so they end with the scene (an abort, the end of the battle).
		Make.Add<CoroutineHelper>(Make.SceneRoot("CoroutineHelper"));
		// Prefabs.EffectHint is a static field that Prefabs.Register sets.
		Make.Add<CardHoverManager>(Make.SceneRoot("CardHoverManager")).EffectHintTemplate = Prefabs.EffectHint;
		// The same card-rendering rig that the map scene builds.
		MapScene.TextureGeneratorRig();

		GameObject board = Make.SceneRoot("Board");
		Make.Add<Board>(board);
		GameObject location_slot = Make.Child(board, "LocationCardSlot");
		// The location slot sits at the left edge, at x -8.5, mirroring the decks and the attack
		// button at x 8.5.
		location_slot.transform.localPosition = new Vector3(-8.5f, 0, 0);
		Make.Add<BoardLocationCardSlot>(location_slot);
		Make.Child(location_slot, "AttachPoint");
		// hud.BoardBackgroundMeshLink finds this mesh by its name further down, so the two names
		// must match.
		Prefabs.Mesh(board, "BoardBackground");
		// With side -1 the player's playground lies at z -1.6, and the opponent's at z 1.6.
		BoardPlayground player = Playground(board, "Player", PLAYER_TYPE.User, -1);
		BoardPlayground opponent = Playground(board, "Opponent", PLAYER_TYPE.AI, 1);

		GameObject button = Make.SceneRoot("HUDAttackButton");
		button.transform.position = new Vector3(8.5f, 0.5f, 0);
		Make.Box(button, new Vector3(2, 0.5f, 1.2f));
		Make.Add<HUDAttackButton>(button);
		GameObject rig = Make.Child(button, "Attack_button_rig");
		Make.Add<Animator>(rig);
		// Both state texts hang under button_bone, the end of the chain root_bone/button_bone.
		GameObject bone = Make.Child(Make.Child(rig, "root_bone"), "button_bone");
		Make.Text3D(bone, "ReadyStateText");
		Make.Text3D(bone, "WaitStateText");

		GameObject canvas = Make.Canvas("HUD");
		IngameHudAndDialogController hud = Make.Add<IngameHudAndDialogController>(Make.UI(canvas, "IngameHudAndDialogController"));
		// The same button is handed to HUDManager and to BattleManager.
		Button menu_button = Make.ButtonUI(canvas, "MenuButton", "menu_button_menu", hud.OnExtraPanelClic);
		HUDManager(canvas, menu_button);
		PlayerInfos(canvas, "PlayerHUD", PLAYER_TYPE.User);
		PlayerInfos(canvas, "OpponentHUD", PLAYER_TYPE.AI);
		Toggle auto_skip = Make.Add<Toggle>(Make.UI(canvas, "AutoSkipToggle"));
		Make.Add<HUDAutoSkipToggle>(auto_skip.gameObject);
		// is_on is ignored: each change of the toggle calls ToggleAutoSkip, which flips the
		// manager's setting.
		auto_skip.onValueChanged.AddListener(is_on => BattleManager.Get.ToggleAutoSkip());
		hud.PlayerHudSpriteLink = Make.Add<SpriteRenderer>(Make.UI(canvas, "PlayerHudSprite"));
		hud.OpponentHudSpriteLink = Make.Add<SpriteRenderer>(Make.UI(canvas, "OpponentHudSprite"));
		// Transform.Find takes the child's name, so a renamed background makes this lookup null
		// and GetComponent fail.
		hud.BoardBackgroundMeshLink = board.transform.Find("BoardBackground").GetComponent<MeshRenderer>();
		hud.ExtraPanelLink = Make.UI(canvas, "ExtraPanel", 400, 600);
		Make.ButtonUI(hud.ExtraPanelLink, "Abort", "battle_button_abort", hud.OnAbortClic);
		Make.ButtonUI(hud.ExtraPanelLink, "Options", "menu_button_options", hud.OnOptionClic);
		Make.ButtonUI(hud.ExtraPanelLink, "Quit", "menu_button_quit", hud.OnExitClic);
		// Both confirmation panels share OnCancelClic for their No button.
		hud.AbortConfirmationPanelLink = MapScene.Question(canvas, "AbortConfirmationPanel", "battle_abort_question", hud.OnConfirmAbortClic, hud.OnCancelClic);
		hud.QuitConfirmationPanelLink = MapScene.Question(canvas, "QuitConfirmationPanel", "menu_quit_question", hud.OnConfirmExitClic, hud.OnCancelClic);
		// The battle's option panel gets only Ok and Cancel; the language and reset buttons are
		// added on the map only.
		MenuPanelOption option = MapScene.OptionPanel(canvas);
		hud.OptionPanelLink = option.gameObject;
		Make.ButtonUI(hud.OptionPanelLink, "Ok", "menu_ok", option.OnDoValidation);
		Make.ButtonUI(hud.OptionPanelLink, "Cancel", "menu_button_cancel", option.OnCancel);
		hud.DialogManagerComponentLink = MapScene.Dialog(canvas);

		BattleManager manager = Make.Add<BattleManager>(Make.SceneRoot("BattleManager"));
		manager.BattleData = Battles.Default;
		manager.DefaultPlayerInfosPrefab = Battles.PlayerInfos;
		manager.DefaultOpponentInfosPrefab = Battles.OpponentInfos;
		manager.HudComponentLink = hud;
		manager.MenuButtonLink = menu_button;
		// A blank 32 by 32 texture serves as the targeting cursor.
		manager.TargetCursor = new Texture2D(32, 32);
		// "Deck" is the deck_root that Playground creates directly under the playground, and its
		// three meshes are added by name in the loop at the end of Playground.
		manager.PlayerDeckGO = player.transform.Find("Deck/DeckModel").gameObject;
		manager.PlayerDeckVisualPart1 = player.transform.Find("Deck/DeckVisual1").gameObject;
		manager.PlayerDeckVisualPart2 = player.transform.Find("Deck/DeckVisual2").gameObject;
		manager.OpponentDeckGO = opponent.transform.Find("Deck/DeckModel").gameObject;
		manager.OpponentDeckVisualPart1 = opponent.transform.Find("Deck/DeckVisual1").gameObject;
		manager.OpponentDeckVisualPart2 = opponent.transform.Find("Deck/DeckVisual2").gameObject;
		manager.TutorialStep1 = MapScene.Tutorial(TUTORIAL_TYPE.BattleStep1, "dialog_tuto-battle-1");
		manager.TutorialStep2 = MapScene.Tutorial(TUTORIAL_TYPE.BattleStep2, "dialog_tuto-battle-2");
		manager.TutorialStep3 = MapScene.Tutorial(TUTORIAL_TYPE.BattleStep3, "dialog_tuto-battle-3");
		manager.TutorialStep4 = MapScene.Tutorial(TUTORIAL_TYPE.BattleStep4, "dialog_tuto-battle-4");

		// The roots built inactive are woken now, after every link above is set.
		Make.Wake();
	}

	/// <summary>
	/// Makes a child at local (x, 0, z) on the board's plane.
	/// </summary>
	static GameObject At(GameObject parent, string name, float x, float z)
	{
		GameObject go = Make.Child(parent, name);
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	/// <summary>
	/// Like At, but the child carries a 3D text.
	/// </summary>
	static GameObject Text(GameObject parent, string name, float x, float z)
	{
		GameObject go = Make.Text3D(parent, name).gameObject;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	// One side of the board; side is -1 for the player (bottom), 1 for the opponent (top).
	static BoardPlayground Playground(GameObject board, string name, PLAYER_TYPE player_type, float side)
	{
		// Each offset below is multiplied by side, so the player's objects run toward the bottom
		// of the screen: for the player this root is at z -1.6.
		GameObject go = At(board, name, 0, 1.6f * side);
		BoardPlayground playground = Make.Add<BoardPlayground>(go);
		playground.HandSplineTemplate = Prefabs.HandSpline;

		// The player's hand ends up at z -1.6 - 3.6 = -5.2 and, after the next line, one unit
		// above the board.
		GameObject hand = At(go, "HandSplineTransform", 0, 3.6f * side);
		hand.transform.localPosition += Vector3.up;
		// The spline's elevation axis (local z) points up.
		hand.transform.localRotation = Quaternion.Euler(-90, 0, 0);

		// Hero row: z -1.6 - 2.2 = -3.8 for the player.
		GameObject hero = At(go, "Hero", 0, 2.2f * side);
		BoardHeroPickingInfos hero_infos = Make.Add<BoardHeroPickingInfos>(hero);
		hero_infos.PlayerType = player_type;
		// The flat box is what picking hits when a hero is targeted.
		hero_infos.BoxColliderComponentLink = Make.Box(hero, new Vector3(2, 0.2f, 1.2f));
		hero_infos.SpriteRendererComponentLink = Make.Add<SpriteRenderer>(Make.Child(hero, "HeroIndicator"));

		GameObject cards = Make.Child(go, "BoardCards");
		BoardCards board_cards = Make.Add<BoardCards>(cards);
		board_cards.HeroPickingComponentLink = hero_infos;
		board_cards.BoardCardSlotTemplate = Prefabs.Slot;
		Make.Child(cards, "SlotHolder");
		// AICardInvocator finds this child by the name "BoardCollider" under BoardCards to drop a
		// spell on the board.
		GameObject board_collider = Make.Child(cards, "BoardCollider");
		board_collider.transform.localPosition = new Vector3(0, -0.5f, 0);
		// A box 10 wide and 2.4 deep, half a unit below the cards, covers the whole slot row.
		Make.Box(board_collider, new Vector3(10, 0.1f, 2.4f));

		// The deck's local z is side itself: -1.6 - 1 = -2.6 in world z for the player.
		GameObject deck_root = At(go, "Deck", 8.5f, side);
		GameObject deck = Make.Child(deck_root, "Deck");
		// Hand and Deck share the inner "Deck" object.
		Make.Add<Hand>(deck);
		Make.Add<Deck>(deck);
		Make.Text3D(deck, "CardCount");
		// NewCardTransform is one unit above the deck.
		Make.Child(deck_root, "NewCardTransform").transform.localPosition = new Vector3(0, 1, 0);
		GameObject animation = Make.Child(deck_root, "CardAnimation");
		Make.Add<DeckCardAnimationController>(animation);
		// The draw clips end with EndDraw.
		Animator animator = Make.Add<Animator>(animation);
		animator.AddEvent("DrawPlayer", 0.3f, "EndDraw");
		animator.AddEvent("DrawOpponentHidden", 0.3f, "EndDraw");
		Make.Child(Make.Child(animation, "Root_bone"), "Card_anim_bone");
		// These names are the ones BattleManager's deck links look up.
		foreach (string model in new[] { "DeckModel", "DeckVisual1", "DeckVisual2" })
		{
			Prefabs.Mesh(deck_root, model);
		}

		// The three counters share the hero's row: at x -1.5 and 1.5 around the hero, and at x 3.
		Make.Add<BoardLifeText>(Text(go, "LifeText", -1.5f, 2.2f * side));
		Make.Add<BoardManaText>(Text(go, "ManaText", 1.5f, 2.2f * side));
		Make.Add<BoardFuryText>(Text(go, "FuryText", 3, 2.2f * side));
		return playground;
	}

	static void HUDManager(GameObject canvas, Button menu_button)
	{
		// The HUD manager spans the 1920 by 1080 canvas.
		GameObject go = Make.UI(canvas, "HUDManager", 1920, 1080);
		HUDManager manager = Make.Add<HUDManager>(go);
		manager.ExtraPanelButtonLink = menu_button;
		Make.Label(go, "Loose_popup", "battle_lose");
		Make.Label(go, "Win_popup", "battle_win");
		GameObject unlock = Make.UI(go, "CardUnlock_Popup");
		Make.Add<HUDCardUnlocked>(unlock).ImageComponentLink = Make.Add<Image>(Make.UI(unlock, "Card"));
		// The unlock popup starts hidden, after its image link is set.
		unlock.SetActive(false);
		Make.TextUI(Make.UI(go, "ErrorMessagePanel", 800, 100), "Text");
	}

	static void PlayerInfos(GameObject canvas, string name, PLAYER_TYPE player_type)
	{
		GameObject go = Make.UI(canvas, name);
		// The player type picks whose life and deck count each panel shows.
		Make.Add<HUDPlayerInfos>(go).PlayerType = player_type;
		Make.Add<Text>(Make.UI(Make.UI(go, "LifePanel"), "Life"));
		Make.Add<Text>(Make.UI(Make.UI(go, "DeckPanel"), "DeckCardCount"));
	}
}
