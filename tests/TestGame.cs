// Drives the example's own scenes, unpaced, with the output kept for the tests to read.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	static bool registered;
	public static readonly List<string> Log = new List<string>();

	// A fresh start at the given scene, with no saved preferences and no debug areas ticked.
	public static void Start(int scene, params string[] debugAreas)
	{
		Engine.Reset();
		Engine.Paced = false;
		Log.Clear();
		Engine.Output = Log.Add;
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		Scenes.DebugAreas = debugAreas;
		if (!registered) { Scenes.Register(); registered = true; }
		Engine.LoadScene(scene);
	}

	// Carries out one of the start's commands.
	public static string Do(string command) { return Program.Run(command); }

	public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

	public static bool Logged(string text) { return Log.Exists(l => l.Contains(text)); }

	// A rock across the game's entrance's back opening: its way out is then the only way on.
	public static void ShutTheEntrancesBack() { Scenes.Terrain("Rock", null, new Vector3(0f, 1.5f, -2.5f), new Vector3(2f, 3f, 0.2f)); }
}
