using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>A player started on a fresh data folder, driven by the player's own commands.</summary>
public class Session
{
	public readonly string data;

	public Session (string data = null)
	{
		this.data = data ?? Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"), "device");
		Player.Boot (this.data);
		UnityEngine.Random.InitState (seed);
	}

	/// <summary>The seed of the next session's random numbers, so each board is known.</summary>
	public static int seed = int.Parse (Environment.GetEnvironmentVariable ("TEST_SEED") ?? "1");

	public string Do (params string[] commands)
	{
		var output = new StringWriter ();
		foreach (string command in commands)
			Player.Execute (command, output);
		return output.ToString ();
	}

	/// <summary>Boots, then waits until the Map stands.</summary>
	public static Session AtMap (string data = null)
	{
		var session = new Session (data);
		session.Do ("wait 6");
		return session;
	}

	public static GameObject Go (string path)
	{
		return GameObject.Find (path);
	}

	public static string Text (string path)
	{
		GameObject go = GameObject.Find (path);
		Assert.True (go != null, "no active object at " + path);
		return go.GetComponent<Text> ().text;
	}
}
