// The start: does the engine's part. It registers the scene builders, loads Logo, and runs frames
// on typed commands read from standard input, one a line, until the input ends or the game quits.
//   dotnet run --project examples/Host -- [--editor] [--seed N] [--prefs FILE]
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>A fresh start: an Android device, or the Unity editor (mouse input).</summary>
	public static void Start(bool editor, int seed, string prefsFile)
	{
		Engine.Reset(seed);
		GameServices.Reset();
		Application.isEditor = editor;
		Application.platform = editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android;
		if (prefsFile != null) PlayerPrefs.Load(prefsFile);
		Scenes.Register();
		SceneManager.LoadScene("Logo");
		Engine.Step();
	}

	public static void Main(string[] args)
	{
		int seed = 1;
		string prefsFile = null;
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			if (args[i] == "--prefs") prefsFile = args[i + 1];
		}
		Start(Array.IndexOf(args, "--editor") >= 0, seed, prefsFile);

		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Commands.Run(line);
		PlayerPrefs.Save();
	}
}
