// Test helpers: start the game from the example's scenes, give typed input as a player would, read the console.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly List<string> log = new List<string>();
	static bool listening;

	public static void Start(string scene, int displays = 1)
	{
		// The log handler is added once per test run, so calling Start again does not add a second
		// copy of every message.
		if (!listening)
		{
			listening = true;
			Application.logMessageReceived += (text, stack, type) => log.Add(type + ": " + text);
		}
		log.Clear();
		// A fixed seed makes Random-based choices, such as Shuffle, repeat the same way in every
		// test.
		Random.InitState(7);
		Host.Start(scene, displays);
		Engine.Run(3.5f);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Host.Execute(c);
		}
	}

	public static T Get<T>(string name)
	{
		return Host.Find(name).GetComponent<T>();
	}

	public static bool Logged(string text)
	{
		return log.Exists(l => l.Contains(text));
	}

	public static void NoErrors()
	{
		// Entries begin with the LogType name, so only Error and Exception messages fail this
		// check.
		Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}
}
