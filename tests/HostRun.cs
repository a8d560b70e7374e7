using System;
using System.IO;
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
		Program.Boot();
		return new Commands();
	}

	// Runs command lines, one a line, as the start reads them.
	public static void Play(this Commands commands, string lines)
	{
		foreach (string line in lines.Split('\n'))
		{
			commands.Run(line);
		}
	}
}
