/*
 * Drives the booted game through text commands (hover, click, drag, slide, type, wait, load) and
 * checks the screens, the active scene, the saved values and the files that result. Every test
 * starts from HostRun.Boot, so each save and deck file belongs to a new game. The helpers Text,
 * Active and DeckCardPath turn command paths into objects through Commands.Find. Several tests set
 * progress directly through MapProgression and SaveManager instead of playing battles, then reload
 * 01_Map to see how the map shows that progress.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs outside the battle: map, main menu, deck builder, codes, dialogs, and the save and
// progression rules underneath them.
public class MetaTests
{
	/// <summary>
	/// The object at the path must carry a TMP_Text component.
	/// </summary>
	static string Text(string path)
	{
		return Commands.Find(path).GetComponent<TMP_Text>().text;
	}

	/// <summary>
	/// activeInHierarchy is true only when the object and every parent above it are active, so a
	/// child of a hidden panel reads false.
	/// </summary>
	static bool Active(string path)
	{
		return Commands.Find(path).activeInHierarchy;
	}

	// The deck panel sorts its cards by mana cost only, so a card's slot is looked up.
	static string DeckCardPath(DeckBuilderCardData card)
	{
		// Walks the deck's slots from the first one until it finds the slot whose card is linked
		// to this data. The card must still be in the deck, or the search runs past the last slot.
		Transform deck = Commands.Find("Canvas/Deck").transform;
		int slot = 0;
		while (deck.GetChild(slot).GetComponentInChildren<DraggableDeckBuilderCard>().LinkedCardData != card)
		{
			slot++;
		}
		// The zero-based child index becomes the one-based "#" number, so the third slot gives
		// "Slot#3".
		return "Canvas/Deck/Slot#" + (slot + 1) + "/DeckCard(Clone)";
	}

	/// <summary>
	/// On a new save, zone 0 shows 0 %. Only its first event can be clicked, and the expert button
	/// stays disabled for an event that has not been won. The regular battle then loads the ingame
	/// scene and records which battle was chosen and that it is not in expert mode.
	/// </summary>
	[Fact]
	public void AnOpenedZoneListsItsEventsAndTheChosenEventStartsItsBattle()
	{
		Commands c = HostRun.Boot();
		c.Play("hover Canvas/Map/Content/Zone_0\nwait 1");
		Assert.True(Active("Canvas/Map/Content/Zone_0/InfoPanel"));
		Assert.Equal("0 %", Text("Canvas/Map/Content/Zone_0/InfoPanel/Percent"));

		c.Play("click Canvas/Map/Content/Zone_0\nwait 1\nclick Canvas/Map/Content/ZoneView_0/Event_0");
		Assert.False(Commands.Find("Canvas/Map/Content/ZoneView_0/Event_1").GetComponent<Button>().interactable);
		Assert.Equal(LocalizationManager.GetLocalizedText("menu_event_0_0_name"), Text("Canvas/EventPanel/Root/Name"));
		Assert.Equal(LocalizationManager.GetLocalizedText("menu_event_0_0_description"), Text("Canvas/EventPanel/Root/Description"));
		Assert.False(Commands.Find("Canvas/EventPanel/Root/ExpertBattle").GetComponent<Button>().interactable);

		c.Play("click Canvas/EventPanel/Root/RegularBattle\nwait 1");
		Assert.Equal("03_Ingame", SceneManager.GetActiveScene().name);
		// Assert.Same requires the very instance held by the battle prefab, not an equal copy.
		Assert.Same(Resources.Load<GameObject>("Battles/battle_0_0").GetComponent<BattleDataController>().BattleDataInstance, GameManager.BattleData);
		Assert.Equal("a0-f0", SaveManager.Instance.GetSavedString(SaveManager.SelectedBattleKey));
		Assert.False(SaveManager.Instance.GetSavedBool(SaveManager.IsInExpertModeKey));
	}

	[Fact]
	public void ADeckOf30EditedInTheBuilderIsSavedAsTheSelectedDeckAndAShorterOneIsNot()
	{
		Commands c = HostRun.Boot();
		c.Play("click Canvas/MenuHud/DeckButton\nclick Canvas/MenuHud/DeckPanel/EditDeck\nwait 1");
		Assert.Equal("02_DeckBuilder", SceneManager.GetActiveScene().name);
		// The deck file as it stood before any edit, so that later checks can compare against it.
		string[] saved = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "deck_1.txt"));

		// The first deck card out twice (double click, drag), back in twice from the library.
		DeckBuilderCardData card = Commands.Find("Canvas/Deck/Slot/DeckCard(Clone)").GetComponent<DraggableDeckBuilderCard>().LinkedCardData;
		// Mana costs above 7 share the last slider, so a card of cost 9 is counted on
		// Canvas/Mana_7.
		ManaSlider curve = Commands.Find("Canvas/Mana_" + Mathf.Min(7, card.GetManaCost())).GetComponent<ManaSlider>();
		float copies = curve.SliderControl.value;
		// The double click takes out one copy. Since the deck is sorted by mana cost only, the
		// remaining copy can sit in another slot, so DeckCardPath finds it again for the drag.
		c.Play("click Canvas/Deck/Slot/DeckCard(Clone) 2");
		c.Play("drag " + DeckCardPath(card) + " Canvas/Library");
		// Two copies out of a full deck of 30 leaves 28, and the curve for the card's cost drops
		// by the same two.
		Assert.Equal("28 / 30", Text("Canvas/DeckCardCount"));
		Assert.Equal(copies - 2, curve.SliderControl.value);

		// Saving a deck of 28 brings up a Warning question. Answering with Right still leaves
		// deck_1.txt exactly as it was before the edits.
		c.Play("click Canvas/Save");
		Assert.Equal(QUESTION_PANEL_TYPE.Warning, Commands.Find("Canvas/QuestionPanel").GetComponent<QuestionPanel>().QuestionType);
		c.Play("click Canvas/QuestionPanel/Right");
		Assert.Equal(saved, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "deck_1.txt")));

		// The library slot number is the card's position in CardDataTable plus one, which relies
		// on the library laying out its slots in table order.
		string library_card = "Canvas/Library/Slot#" + (DeckBuilderCardDataLibrary.CardDataTable.IndexOf(card) + 1) + "/LibraryCard(Clone)";
		c.Play("click " + library_card + " 2");
		Assert.Equal("1", Text(library_card + "/Count"));
		c.Play("drag " + library_card + " Canvas/Deck\nclick Canvas/Save");
		Assert.Equal("30 / 30", Text("Canvas/DeckCardCount"));
		Assert.Equal(1, SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey));
		DeckCardsData selected;
		DeckCardsData.LoadPlayerDeckFromFile(SaveManager.Instance.GetSavedInt(SaveManager.SelectedDeckKey), out selected);
		// Both lists are sorted by name because the saved order is not compared, only which cards
		// are in it.
		Assert.Equal(saved.OrderBy(name => name), selected.Cards.Select(data => data.name).OrderBy(name => name));

		c.Play("click Canvas/Exit\nclick Canvas/QuestionPanel/Right\nwait 1");
		// Back on the menu, the deck label reads deck 1's localized name.
		Assert.Equal(LocalizationManager.GetLocalizedText("menu_button_deck_1"), Text("Canvas/MenuHud/DeckIndexText"));
	}

	/// <summary>
	/// Confirmed options persist and cancelled ones are dropped. A language change relabels the
	/// menu, and resetting the progression locks again an event that had been unlocked.
	/// </summary>
	[Fact]
	public void OptionsAreSavedOrCancelledTheLanguageSwitchReloadsTheMapAndResetRelocksIt()
	{
		Commands c = HostRun.Boot();
		AudioManager audio = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		string options = "click Canvas/MenuHud/MenuButton\nclick Canvas/MenuHud/MainMenuPanel/Options\n";
		c.Play(options + "slide Canvas/MenuHud/OptionPanel/MusicSlider 0.25\nslide Canvas/MenuHud/OptionPanel/SoundSlider 0.5\nclick Canvas/MenuHud/OptionPanel/Mute\nclick Canvas/MenuHud/OptionPanel/LanguagePanel/French\nclick Canvas/MenuHud/OptionPanel/Ok\nwait 1");
		// The defaults passed here differ from the expected values, so a key that was never saved
		// fails the assertion.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat(AudioManager.MusicVolumeKey, 1));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat(AudioManager.SoundVolumeKey, 1));
		Assert.Equal(1, PlayerPrefs.GetInt(AudioManager.AudioMuteKey, 0));
		Assert.Equal((int)LANGUAGE_TYPE.French, PlayerPrefs.GetInt("LocalizationLanguage", -1));
		Assert.Equal("Quitter", Text("Canvas/MenuHud/MainMenuPanel/Quit/Label"));

		c.Play(options + "slide Canvas/MenuHud/OptionPanel/MusicSlider 0.9\nclick Canvas/MenuHud/OptionPanel/LanguagePanel/English\nclick Canvas/MenuHud/OptionPanel/Cancel");
		// The music change made in the cancelled session is not applied.
		Assert.Equal(0.25f, audio.MusicVolume);
		c.Play(options + "click Canvas/MenuHud/OptionPanel/Ok\nwait 1");
		// Confirming an untouched panel keeps French, so the English click from the cancelled
		// session did not stick.
		Assert.Equal((int)LANGUAGE_TYPE.French, PlayerPrefs.GetInt("LocalizationLanguage", -1));

		// Winning event 0 directly makes event 1 clickable once the map is reloaded.
		MapProgression.SetEventCompleted(0, 0, false);
		c.Play("load 01_Map\nclick Canvas/Map/Content/Zone_0");
		Assert.True(Commands.Find("Canvas/Map/Content/ZoneView_0/Event_1").GetComponent<Button>().interactable);
		c.Play(options + "click Canvas/MenuHud/OptionPanel/ResetProgression\nwait 1\nclick Canvas/Map/Content/Zone_0");
		Assert.Equal(MAP_ELEMENT_STATE.Locked, MapProgression.GetEventState(0, 1));
		Assert.False(Commands.Find("Canvas/Map/Content/ZoneView_0/Event_1").GetComponent<Button>().interactable);
	}

	/// <summary>
	/// A wrong code changes nothing. The right code gives the card the status 0 and shows its image
	/// until the panel closes by itself.
	/// </summary>
	[Fact]
	public void ARightCodeUnlocksAndShowsItsCardAndAWrongOneIsRefused()
	{
		Commands c = HostRun.Boot();
		string state_key = SaveManager.GetCardStatusKey("card_020");
		c.Play("click Canvas/MenuHud/MenuButton\nclick Canvas/MenuHud/MainMenuPanel/Codes\ntype FROSX\nwait 1");
		Assert.Equal("_ _ _ _ _", Text("Canvas/MenuHud/TransmediaPanel/Panel/Code"));
		// -1 is what GetSavedInt returns for a key that was never saved (see the missing key in
		// the save file test), so the card is still unsaved.
		Assert.Equal(-1, SaveManager.Instance.GetSavedInt(state_key));

		c.Play("type FROST\nwait 1");
		Assert.Equal(0, SaveManager.Instance.GetSavedInt(state_key));
		Assert.True(Active("Canvas/MenuHud/TransmediaPanel/CardImage"));
		Assert.NotNull(Commands.Find("Canvas/MenuHud/TransmediaPanel/CardImage").GetComponent<Image>().sprite);
		c.Play("wait 3");
		Assert.False(Active("Canvas/MenuHud/TransmediaPanel"));
	}

	/// <summary>
	/// The map intro dialog is already playing right after boot. The clicks walk it through its two
	/// lines until the panel closes, and a later map load does not start it again.
	/// </summary>
	[Fact]
	public void TheMapIntroductionPlaysStepByStepToItsEndAndOnlyOnce()
	{
		Commands c = HostRun.Boot();
		DialogManagerComponent dialog = Commands.Find("Canvas/DialogManager").GetComponent<DialogManagerComponent>();
		Assert.True(dialog.ItIsPlayingDialog);
		c.Play("click Canvas/DialogManager/DialogPanel");
		Assert.Equal(LocalizationManager.GetLocalizedText("dialog_tuto-map-intro_01_L_Guide-happy_none_none"), Text("Canvas/DialogManager/DialogPanel/Text"));
		c.Play("click Canvas/DialogManager/DialogPanel\nwait 5");
		Assert.Equal(LocalizationManager.GetLocalizedText("dialog_tuto-map-intro_02_L_Guide-happy_none_none"), Text("Canvas/DialogManager/DialogPanel/Text"));
		c.Play("click Canvas/DialogManager/DialogPanel");
		Assert.False(dialog.ItIsPlayingDialog);
		Assert.False(Active("Canvas/DialogManager/DialogPanel"));

		c.Play("load 01_Map");
		Assert.False(Commands.Find("Canvas/DialogManager").GetComponent<DialogManagerComponent>().ItIsPlayingDialog);
	}

	/// <summary>
	/// The save file holds its entries as "key:value;" only after each character is XORed with 'Q'.
	/// A new SaveManager instance reads the same values back, and a key that does not exist returns
	/// -1.
	/// </summary>
	[Fact]
	public void TheSaveFileIsXoredAndReadsBackItsValues()
	{
		HostRun.Boot();
		SaveManager.Instance.SaveValue(SaveManager.SelectedBattleKey, "a2-f3");
		string path = Path.Combine(Application.persistentDataPath, "fc_data.dat");
		string file = File.ReadAllText(path);
		Assert.DoesNotContain(SaveManager.SelectedBattleKey, file);
		Assert.Contains(SaveManager.SelectedBattleKey + ":a2-f3;", new string(file.Select(c => (char)(c ^ 'Q')).ToArray()));

		// Clearing the private static instance, as Boot does, means the values asserted next come
		// from a new SaveManager instance rather than the one that wrote them.
		typeof(SaveManager).GetField("SavingSystemInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Assert.Equal("a2-f3", SaveManager.Instance.GetSavedString(SaveManager.SelectedBattleKey));
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetZoneState(0));
		Assert.Equal(-1, SaveManager.Instance.GetSavedInt("no_such_key"));
	}

	/// <summary>
	/// A regular win unlocks only the next event. Winning all four events of zone 0 completes it,
	/// unlocks zone 1 and its first event, gives card_012 the status 0 and writes reward deck 1001
	/// as deck_0.txt.
	/// </summary>
	[Fact]
	public void WonEventsUnlockTheNextEventThenTheNextZoneWithItsRewardDeckOnce()
	{
		Commands c = HostRun.Boot();
		MapProgression.SetEventCompleted(0, 0, false);
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetEventState(0, 1));
		Assert.Equal(MAP_ELEMENT_STATE.Locked, MapProgression.GetEventState(0, 2));
		Assert.Equal(MAP_ELEMENT_STATE.Locked, MapProgression.GetZoneState(1));

		for (int event_index = 1; event_index < 4; event_index++)
		{
			MapProgression.SetEventCompleted(0, event_index, false);
		}
		Assert.Equal(MAP_ELEMENT_STATE.Completed, MapProgression.GetZoneState(0));
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetZoneState(1));
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetEventState(1, 0));
		Assert.Equal(MAP_ELEMENT_STATE.Locked, MapProgression.GetZoneState(2));
		Assert.Equal(0, SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey("card_012")));
		DeckCardsData reward;
		DeckCardsData.LoadPlayerDeckFromFile(1001, out reward);
		Assert.Equal(reward.Cards.Select(data => data.name), File.ReadAllLines(Path.Combine(Application.persistentDataPath, "deck_0.txt")));

		// Winning the zone's last event again, even in expert mode, leaves the next zone's progress.
		MapProgression.SetEventCompleted(1, 0, false);
		MapProgression.SetEventCompleted(0, 3, true);
		Assert.Equal(MAP_ELEMENT_STATE.Unlocked, MapProgression.GetEventState(1, 1));

		c.Play("load 01_Map");
		// The map's progression shows two decimals and a space before the percent sign.
		Assert.Equal("15.00 %", Text("Canvas/MenuHud/ProgressionText"));
		Assert.True(Commands.Find("Canvas/Map/Content/ZoneView_1/Event_1").GetComponent<Button>().interactable);
		string shown = Text("Canvas/DialogManager/DialogPanel/Text");
		// NotEmpty keeps the next check from passing on an empty text. StartsWith takes the
		// expected start first, so the full localized line must begin with what is shown, which
		// allows a line that is still being written out.
		Assert.NotEmpty(shown);
		Assert.StartsWith(shown, LocalizationManager.GetLocalizedText("dialog_tuto-map-newcards_01_L_Guide-happy_none_none"));

		// The zone's last event shows its boss; a won event opens its expert battle.
		c.Play("click Canvas/Map/Content/Zone_0\nwait 1\nclick Canvas/Map/Content/ZoneView_0/Event_3");
		// Event 3, the zone's last, shows the boss.
		Assert.True(Active("Canvas/EventPanel/Root/Boss"));
		// Event 2 has been won, so its expert button works and loads the expert variant of its
		// battle.
		c.Play("click Canvas/Map/Content/ZoneView_0/Event_2\nclick Canvas/EventPanel/Root/ExpertBattle\nwait 1");
		Assert.Same(Resources.Load<GameObject>("Battles/battle_0_2_expert").GetComponent<BattleDataController>().BattleDataInstance, GameManager.BattleData);
		Assert.True(SaveManager.Instance.GetSavedBool(SaveManager.IsInExpertModeKey));
	}

	/// <summary>
	/// Regular wins on all four events leave zone 0 Completed. Each expert win turns that one event
	/// FullyCompleted, but the zone stays Completed until the last event is won, which the check at
	/// the top of each pass shows.
	/// </summary>
	[Fact]
	public void ExpertWinsOnAllItsEventsMakeAZoneFullyCompleted()
	{
		HostRun.Boot();
		for (int event_index = 0; event_index < 4; event_index++)
		{
			MapProgression.SetEventCompleted(0, event_index, false);
		}
		for (int event_index = 0; event_index < 4; event_index++)
		{
			Assert.Equal(MAP_ELEMENT_STATE.Completed, MapProgression.GetZoneState(0));
			MapProgression.SetEventCompleted(0, event_index, true);
			Assert.Equal(MAP_ELEMENT_STATE.FullyCompleted, MapProgression.GetEventState(0, event_index));
		}
		Assert.Equal(MAP_ELEMENT_STATE.FullyCompleted, MapProgression.GetZoneState(0));
		// Progress is recomputed from the save before the percentages are read.
		MapProgression.RefreshFromSave();
		Assert.Equal(100.0f, MapProgression.GetZoneCompletionPercent(0));
		// One fully completed zone out of the map's five gives 20 percent.
		Assert.Equal(20.0f, MapProgression.MapProgressionPercent);
	}

	[Fact]
	public void MusicCrossFadesLastTheirOwnDurations()
	{
		HostRun.Boot();
		AudioManager audio = GameObject.FindWithTag("AudioManager").GetComponent<AudioManager>();
		// Single throws unless exactly one music source is playing at boot.
		AudioSource map_music = audio.MusicAudioSourceTable.Single(source => source.isPlaying);
		Program.Frames(40);
		// After 40 frames the map music has risen to the full music volume.
		Assert.Equal(audio.MusicVolume, map_music.volume);

		audio.StartMusic(AUDIO_MUSIC_TYPE.Deck);
		// The deck music is whichever source is not the map's. Single requires the table to hold
		// exactly one other source.
		AudioSource deck_music = audio.MusicAudioSourceTable.Single(source => source != map_music);
		// The frame count covering the fade-out duration, plus four extra frames. For example, a 1
		// s fade at 0.02 s a frame gives 50 + 4 = 54.
		Program.Frames((int)(audio.FadeOutDuration / Program.FrameTime) + 4);
		Assert.False(map_music.isPlaying);
		Assert.True(deck_music.isPlaying);
	}
}
