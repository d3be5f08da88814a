// Test helper: a fresh start of the game with its own saved data, driven by typed lines as a player would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class Play
{
	public readonly string Folder;
	public Session Session;
	public string Screen;
	/// <summary>Every screen printed so far.</summary>
	public string Log = "";

	public Play (string folder = null, int seed = 1)
	{
		Folder = folder ?? Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		Environment.SetEnvironmentVariable ("UNITY_PREFS_DIR", Folder);
		Session = new Session ();
		UnityEngine.Random.InitState (seed);
		Screen = Session.Screen ();
	}

	/// <summary>Runs each typed line; returns the screen after the last.</summary>
	public string Do (params string[] lines)
	{
		foreach (string line in lines) {
			Screen = Session.Do (line);
			Log += Screen;
		}
		return Screen;
	}

	/// <summary>The menus show, the tutorial is passed and the game runs.</summary>
	public string StartGame ()
	{
		Do ("wait 3", "click play", "wait 1");
		while (GameState.instance.State == GameState.States.Tutorial) {
			Do ("click next", "wait 0.5");
		}
		return Screen;
	}

	/// <summary>A new start of the app on the same saved data.</summary>
	public Play Restart ()
	{
		Session.Do ("quit");
		return new Play (Folder);
	}
}
