using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

// Scene 03_Ingame, the battle. The board lies in the x/z plane (y up, as the scripts assume) and the
// orthographic main camera looks down on it from above: the player's side is at the bottom of the
// screen (z < 0), the opponent's at the top. The roots are built inactive and woken together at the
// end, as a scene load does, so every Awake finds its fields and children set.
public static class IngameScene
{
	static List<GameObject> roots;

	public static void Build()
	{
		roots = new List<GameObject>();

		GameObject camera_object = Root("Main Camera", "MainCamera");
		camera_object.transform.position = new Vector3(0, 20, 0);
		camera_object.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = Make.Add<Camera>(camera_object);
		camera.orthographic = true;
		camera.orthographicSize = 6;
		Make.Add<BoardCamera>(camera_object);
		Make.Add<CameraShake>(camera_object);

		Make.Add<IngameAudioBank>(Root("IngameAudioBank", "AudioBank"));
		Make.Add<PickingManager>(Root("PickingManager"));
		Make.Add<CardHoverManager>(Root("CardHoverManager")).EffectHintTemplate = Prefabs.EffectHint;
		TextureGeneratorRig();

		GameObject board = Root("Board");
		Make.Add<Board>(board);
		GameObject location_slot = Make.Child(board, "LocationCardSlot");
		location_slot.transform.localPosition = new Vector3(-8.5f, 0, 0);
		Make.Add<BoardLocationCardSlot>(location_slot);
		Make.Child(location_slot, "AttachPoint");
		Prefabs.Mesh(board, "BoardBackground");
		BoardPlayground player = Playground(board, "Player", PLAYER_TYPE.User, -1);
		BoardPlayground opponent = Playground(board, "Opponent", PLAYER_TYPE.AI, 1);

		GameObject button = Root("HUDAttackButton");
		button.transform.position = new Vector3(8.5f, 0.5f, 0);
		Make.Box(button, new Vector3(2, 0.5f, 1.2f));
		Make.Add<HUDAttackButton>(button);
		GameObject rig = Make.Child(button, "Attack_button_rig");
		Make.Add<Animator>(rig);
		GameObject bone = Make.Child(Make.Child(rig, "root_bone"), "button_bone");
		Make.Text3D(bone, "ReadyStateText");
		Make.Text3D(bone, "WaitStateText");

		GameObject hud_root = Root("HUD");
		IngameHudAndDialogController hud = Make.Add<IngameHudAndDialogController>(Make.Child(hud_root, "IngameHudAndDialogController"));
		Button menu_button = Make.ButtonUI(hud_root, "MenuButton", hud.OnExtraPanelClic);
		HUDManager(hud_root, menu_button);
		PlayerInfos(hud_root, "PlayerHUD", PLAYER_TYPE.User);
		PlayerInfos(hud_root, "OpponentHUD", PLAYER_TYPE.AI);
		Toggle auto_skip = Make.Add<Toggle>(Make.Child(hud_root, "AutoSkipToggle"));
		Make.Add<HUDAutoSkipToggle>(auto_skip.gameObject);
		auto_skip.onValueChanged.AddListener(is_on => BattleManager.Get.ToggleAutoSkip());
		hud.PlayerHudSpriteLink = Make.Add<SpriteRenderer>(Make.Child(hud_root, "PlayerHudSprite"));
		hud.OpponentHudSpriteLink = Make.Add<SpriteRenderer>(Make.Child(hud_root, "OpponentHudSprite"));
		hud.BoardBackgroundMeshLink = board.transform.Find("BoardBackground").GetComponent<MeshRenderer>();
		hud.ExtraPanelLink = Make.Child(hud_root, "ExtraPanel");
		Make.ButtonUI(hud.ExtraPanelLink, "Abort", hud.OnAbortClic);
		Make.ButtonUI(hud.ExtraPanelLink, "Option", hud.OnOptionClic);
		Make.ButtonUI(hud.ExtraPanelLink, "Exit", hud.OnExitClic);
		hud.AbortConfirmationPanelLink = Make.Child(hud_root, "AbortConfirmationPanel");
		Make.ButtonUI(hud.AbortConfirmationPanelLink, "Yes", hud.OnConfirmAbortClic);
		Make.ButtonUI(hud.AbortConfirmationPanelLink, "No", hud.OnCancelClic);
		hud.QuitConfirmationPanelLink = Make.Child(hud_root, "QuitConfirmationPanel");
		Make.ButtonUI(hud.QuitConfirmationPanelLink, "Yes", hud.OnConfirmExitClic);
		Make.ButtonUI(hud.QuitConfirmationPanelLink, "No", hud.OnCancelClic);
		hud.OptionPanelLink = OptionPanel(hud_root);
		hud.DialogManagerComponentLink = DialogManager(hud_root);

		BattleManager manager = Make.Add<BattleManager>(Root("BattleManager"));
		manager.BattleData = Battles.Default;
		manager.DefaultPlayerInfosPrefab = Battles.PlayerInfos;
		manager.DefaultOpponentInfosPrefab = Battles.OpponentInfos;
		manager.HudComponentLink = hud;
		manager.MenuButtonLink = menu_button;
		manager.TargetCursor = new Texture2D(32, 32);
		manager.PlayerDeckGO = player.transform.Find("Deck/DeckModel").gameObject;
		manager.PlayerDeckVisualPart1 = player.transform.Find("Deck/DeckVisual1").gameObject;
		manager.PlayerDeckVisualPart2 = player.transform.Find("Deck/DeckVisual2").gameObject;
		manager.OpponentDeckGO = opponent.transform.Find("Deck/DeckModel").gameObject;
		manager.OpponentDeckVisualPart1 = opponent.transform.Find("Deck/DeckVisual1").gameObject;
		manager.OpponentDeckVisualPart2 = opponent.transform.Find("Deck/DeckVisual2").gameObject;
		// Show-once battle tutorials, saved as tuto_10 .. tuto_13.
		manager.TutorialStep1 = Tutorial(10, "dialog_tuto-battle-1");
		manager.TutorialStep2 = Tutorial(11, "dialog_tuto-battle-2");
		manager.TutorialStep3 = Tutorial(12, "dialog_tuto-battle-3");
		manager.TutorialStep4 = Tutorial(13, "dialog_tuto-battle-4");

		foreach (GameObject root in roots)
		{
			root.SetActive(true);
		}
	}

	static GameObject Root(string name, string tag = null)
	{
		GameObject go = Make.Root(name, tag);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	static GameObject At(GameObject parent, string name, float x, float z)
	{
		GameObject go = Make.Child(parent, name);
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	static GameObject Text(GameObject parent, string name, float x, float z)
	{
		GameObject go = Make.Text3D(parent, name).gameObject;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	// One side of the board; side is -1 for the player (bottom), 1 for the opponent (top).
	static BoardPlayground Playground(GameObject board, string name, PLAYER_TYPE player_type, float side)
	{
		GameObject go = At(board, name, 0, 1.6f * side);
		BoardPlayground playground = Make.Add<BoardPlayground>(go);
		playground.HandSplineTemplate = Prefabs.HandSpline;

		GameObject hand = At(go, "HandSplineTransform", 0, 3.6f * side);
		hand.transform.localPosition += Vector3.up;
		// The spline's elevation axis (local z) points up.
		hand.transform.localRotation = Quaternion.Euler(-90, 0, 0);

		GameObject hero = At(go, "Hero", 0, 2.2f * side);
		BoardHeroPickingInfos hero_infos = Make.Add<BoardHeroPickingInfos>(hero);
		hero_infos.PlayerType = player_type;
		hero_infos.BoxColliderComponentLink = Make.Box(hero, new Vector3(2, 0.2f, 1.2f));
		hero_infos.SpriteRendererComponentLink = Make.Add<SpriteRenderer>(Make.Child(hero, "HeroIndicator"));

		GameObject cards = Make.Child(go, "BoardCards");
		BoardCards board_cards = Make.Add<BoardCards>(cards);
		board_cards.HeroPickingComponentLink = hero_infos;
		board_cards.BoardCardSlotTemplate = Prefabs.Slot;
		Make.Child(cards, "SlotHolder");
		GameObject board_collider = Make.Child(cards, "BoardCollider");
		board_collider.transform.localPosition = new Vector3(0, -0.5f, 0);
		Make.Box(board_collider, new Vector3(10, 0.1f, 2.4f));

		GameObject deck_root = At(go, "Deck", 8.5f, side);
		GameObject deck = Make.Child(deck_root, "Deck");
		Make.Add<Hand>(deck);
		Make.Add<Deck>(deck);
		Make.Text3D(deck, "CardCount");
		Make.Child(deck_root, "NewCardTransform").transform.localPosition = new Vector3(0, 1, 0);
		GameObject animation = Make.Child(deck_root, "CardAnimation");
		Make.Add<DeckCardAnimationController>(animation);
		// The draw clips end with EndDraw.
		Animator animator = Make.Add<Animator>(animation);
		animator.AddEvent("DrawPlayer", 0.3f, "EndDraw");
		animator.AddEvent("DrawOpponentHidden", 0.3f, "EndDraw");
		Make.Child(Make.Child(animation, "Root_bone"), "Card_anim_bone");
		foreach (string model in new[] { "DeckModel", "DeckVisual1", "DeckVisual2" })
		{
			Prefabs.Mesh(deck_root, model);
		}

		Make.Add<BoardLifeText>(Text(go, "LifeText", -1.5f, 2.2f * side));
		Make.Add<BoardManaText>(Text(go, "ManaText", 1.5f, 2.2f * side));
		Make.Add<BoardFuryText>(Text(go, "FuryText", 3, 2.2f * side));
		return playground;
	}

	static void TextureGeneratorRig()
	{
		GameObject go = Root("TextureGenerator");
		go.transform.position = new Vector3(100, 0, 0);
		TextureGenerator generator = Make.Add<TextureGenerator>(go);
		generator.RenderTextureHandCard = new RenderTexture(256, 356, 24);
		generator.RenderTextureBoardCard = new RenderTexture(256, 256, 24);
		generator.RenderCamera = Make.Add<Camera>(Make.Child(go, "RenderCamera"));
		generator.DirectionalLight = Make.Add<Light>(Make.Child(go, "DirectionalLight"));

		GameObject hand = Make.Child(Make.Child(go, "CardMeshHandAttach"), "CardMeshHandGenerator");
		TextureGeneratorCardMeshHand hand_mesh = Make.Add<TextureGeneratorCardMeshHand>(hand);
		hand_mesh.MinionShaderData = new TextureGeneratorCardMeshHand.ShaderData { Shader = Shader.Find("CardHandMinion") };
		hand_mesh.EquipmentShaderData = new TextureGeneratorCardMeshHand.ShaderData { Shader = Shader.Find("CardHandEquipment") };
		GeneratorTexts(hand, "NameText", "TypeText", "DescriptionText");

		GameObject board = Make.Child(Make.Child(go, "CardMeshBoardAttach"), "CardMeshBoardGenerator");
		Make.Add<TextureGeneratorCardMeshBoard>(board).Shader = Shader.Find("CardBoard");
		GeneratorTexts(board);
	}

	// The card face drawn into the card textures: its base mesh and the numbers the cards write.
	static void GeneratorTexts(GameObject mesh, params string[] more)
	{
		Prefabs.Mesh(mesh, "CardBase");
		foreach (string name in new[] { "AttackText", "HealthText", "ManaText" })
		{
			Make.Text3D(mesh, name);
		}
		foreach (string name in more)
		{
			Make.Text3D(mesh, name);
		}
	}

	static void HUDManager(GameObject hud_root, Button menu_button)
	{
		GameObject go = Make.Child(hud_root, "HUDManager");
		HUDManager manager = Make.Add<HUDManager>(go);
		manager.ExtraPanelButtonLink = menu_button;
		Make.TextUI(go, "Loose_popup", "Lose");
		Make.TextUI(go, "Win_popup", "Win");
		GameObject unlock = Make.Child(go, "CardUnlock_Popup");
		Make.Add<HUDCardUnlocked>(unlock).ImageComponentLink = Make.Add<Image>(Make.Child(unlock, "Card"));
		unlock.SetActive(false);
		Make.TextUI(Make.Child(go, "ErrorMessagePanel"), "Text");
	}

	static void PlayerInfos(GameObject hud_root, string name, PLAYER_TYPE player_type)
	{
		GameObject go = Make.Child(hud_root, name);
		Make.Add<HUDPlayerInfos>(go).PlayerType = player_type;
		Make.Add<Text>(Make.Child(Make.Child(go, "LifePanel"), "Life"));
		Make.Add<Text>(Make.Child(Make.Child(go, "DeckPanel"), "DeckCardCount"));
	}

	static GameObject OptionPanel(GameObject parent)
	{
		GameObject go = Make.Child(parent, "OptionPanel");
		MenuPanelOption option = Make.Add<MenuPanelOption>(go);
		option.MusicSliderLink = Make.Add<Slider>(Make.Child(go, "MusicSlider"));
		option.SoundSliderLink = Make.Add<Slider>(Make.Child(go, "SoundSlider"));
		Make.ButtonUI(go, "Ok", option.OnDoValidation);
		Make.ButtonUI(go, "Cancel", option.OnCancel);
		return go;
	}

	static DialogManagerComponent DialogManager(GameObject parent)
	{
		GameObject go = Make.Child(parent, "DialogManager");
		DialogManagerComponent dialog = Make.Add<DialogManagerComponent>(go);
		Button panel = Make.ButtonUI(go, "DialogPanel", dialog.OnDialogClick);
		dialog.DialogPanelLink = panel.gameObject;
		dialog.BubbleImageLink = Make.Add<Image>(panel.gameObject);
		dialog.CharacterNameTextLink = Make.TextUI(panel.gameObject, "Name");
		dialog.DialogTextLink = Make.TextUI(panel.gameObject, "Text");
		return dialog;
	}

	static TutorialData Tutorial(int type, string prefix)
	{
		return new TutorialData { Type = (TUTORIAL_TYPE)type, DialogEntryPrefix = prefix };
	}
}
