using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The console program that plays the editor's part: it registers the assets and scenes built in
// code, starts the game in 01_Map and feeds it the commands read one a line.
public static class Program
{
	public const float FrameTime = 1.0f / 30.0f;

	public static int Main(string[] args)
	{
		TextReader input = Console.In;
		if (args.Length > 0)
		{
			if (!File.Exists(args[0]))
			{
				Console.WriteLine("error: no file " + args[0]);
				return 1;
			}
			input = new StreamReader(args[0]);
		}

		Boot();
		Commands commands = new Commands();
		string line;
		while ((line = input.ReadLine()) != null && commands.Run(line))
		{
		}
		return 0;
	}

	// Assets, the objects that live across scenes, the scenes, then the first one.
	public static void Boot()
	{
		Cards.Register();
		Battles.Register();
		Persistent.Build();
		SceneManager.RegisterScene("01_Map", MapScene.Build);
		SceneManager.RegisterScene("02_DeckBuilder", DeckBuilderScene.Build);
		SceneManager.RegisterScene("03_Ingame", IngameScene.Build);
		SceneManager.RegisterScene("04_Credits", CreditsScene.Build);
		SceneManager.LoadScene("01_Map");
		Frames(3);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FrameTime);
		}
	}
}
