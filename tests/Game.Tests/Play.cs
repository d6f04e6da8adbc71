// Runs the game as the host does: a fresh start, typed commands, and what was printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play()
	{
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	protected void Start(bool editor = false, int seed = 1)
	{
		Program.Start(editor, seed, null);
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line);
	}

	/// <summary>What was printed since the last call.</summary>
	protected string Printed()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	protected static T Get<T>(string name)
	{
		return Commands.Find(name, false).GetComponent<T>();
	}

	protected static string Text(string label)
	{
		return Get<UILabel>(label).text;
	}

	protected static GameObject Spear { get { return GameObject.Find("Spear"); } }

	protected static int ActiveCount(string name)
	{
		return Engine.Objects.Count(g => g.name.StartsWith(name) && g.activeInHierarchy);
	}

	protected static bool Active(string name)
	{
		return Commands.Find(name, false).activeInHierarchy;
	}

	/// <summary>From the start through the splash to the main screen, its intro over.</summary>
	protected void ToMain(int seed = 1)
	{
		Start(false, seed);
		Splash();
	}

	protected void Splash()
	{
		Run("frames 360");
	}

	/// <summary>On the main screen, a swipe down to the menu panel.</summary>
	protected void ToMenu()
	{
		Run("press 640 500", "move 640 300", "release", "frames 60");
	}

	/// <summary>Back, back, forward on the main screen.</summary>
	protected void ThrowSpear()
	{
		Run("press 900 300", "move 700 300", "release", "press 900 300", "move 700 300", "move 1000 300", "release");
	}

	/// <summary>Into the Game scene, the spear ready; with start, a tap begins the run.</summary>
	protected void ToGame(bool start = true, int seed = 1)
	{
		ToMain(seed);
		ThrowSpear();
		Run("frames 240");
		if (start) Run("press 400 300", "release");
	}

	/// <summary>The spear hits the ground: game over, then Escape back to the main screen.</summary>
	protected void GameOverToMain()
	{
		Run("trigger Spear Ground", "frames 300", "key Escape", "frames 400");
	}

	/// <summary>Runs frames until the condition holds (at most a minute of frames).</summary>
	protected static void WaitFor(System.Func<bool> condition)
	{
		for (int i = 0; i < 3600 && !condition(); i++) Engine.Step();
		Assert.True(condition());
	}

	/// <summary>Runs frames until an active dude stands in the state, and returns it.</summary>
	protected static DudeScript WaitForDude(DUDE_STATE state, bool sub = false)
	{
		for (int i = 0; i < 600; i++)
		{
			DudeScript dude = Engine.Objects.Where(g => g.activeInHierarchy && g.name.StartsWith(sub ? "subdude" : "dude"))
				.Select(g => g.GetComponent<DudeScript>()).FirstOrDefault(d => d.getCurrState() == state);
			if (dude != null) return dude;
			Engine.Step();
		}
		throw new Xunit.Sdk.XunitException("no dude " + state + " ts=" + Time.timeScale + " " + string.Join(",", Engine.Objects.Where(g => g.tag == "Dude" && g.activeInHierarchy).Select(g => g.name + g.GetComponent<DudeScript>().getCurrState())));
	}

	/// <summary>The spear meets the dude, as the physics would report it.</summary>
	protected static void Impale(DudeScript dude)
	{
		Commands.Contact(true, Spear, dude.gameObject);
	}
}
