using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game through host/ as the program does, in a fresh data folder, and plays commands.
public static class HostRun
{
	public static Commands Boot()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		Engine.Reset();
		typeof(SaveManager).GetField("SavingSystemInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		LocalizationManager.ItIsInitialized = false;
		LocalizationManager.ItHasLoadedLocalization = false;
		GameManager.BattleData = null;
		// The tests read English texts and numbers: they play on an English machine, whatever this one is.
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
		Program.Boot();
		return new Commands();
	}

	// From the map: zone 0, its first event, the regular battle.
	public const string StartFirstBattle = "click Canvas/Map/Content/Zone_0\nwait 1\nclick Canvas/Map/Content/ZoneView_0/Event_0\nclick Canvas/EventPanel/Root/RegularBattle";

	// Runs command lines, one a line, as the start reads them.
	public static void Play(this Commands commands, string lines)
	{
		foreach (string line in lines.Split('\n'))
		{
			commands.Run(line);
		}
	}

	// The PATH of a board slot (from 1) on that side, "Player" or "Opponent".
	public static string Slot(string side, int index)
	{
		return "Board/" + side + "/BoardCards/SlotHolder/BoardCardSlot(Clone)" + (index > 1 ? "#" + index : "");
	}

	// A minion put on the board as a card of its owner's deck.
	public static BoardCard PutMinion(PLAYER_TYPE owner, string card_name, int slot_index)
	{
		BoardCard card = (BoardCard)Board.Get.GetDeck(owner).SpawnSpecificCard(card_name);
		Board.Get.GetBoardCards(owner).GetSlotAtIndex(slot_index).AttachCard(card);
		return card;
	}

	// The PATH Commands.Find takes back to that object.
	public static string PathOf(GameObject go)
	{
		Transform parent = go.transform.parent;
		IEnumerable<GameObject> siblings = parent == null ? Engine.RootObjects : Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject);
		List<GameObject> same = siblings.Where(sibling => sibling.name == go.name).ToList();
		string name = same.Count > 1 && same.IndexOf(go) > 0 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
		return parent == null ? name : PathOf(parent.gameObject) + "/" + name;
	}
}
