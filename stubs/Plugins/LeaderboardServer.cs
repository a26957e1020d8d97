// Stand-in for the leaderboard server: each player's id, nickname and total score in a file in the
// parent folder of persistentDataPath, so devices side by side share one board. A failure to read or
// write the board answers with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class LeaderboardServer
{
	public class Player
	{
		public string nick { get; set; } = string.Empty;
		public int score { get; set; }
	}

	static string BoardFile {
		get { return Path.Combine (Path.GetDirectoryName (Path.GetFullPath (Application.persistentDataPath).TrimEnd ('/')), "leaderboard.json"); }
	}

	static Dictionary<string, Player> Read ()
	{
		return File.Exists (BoardFile) ? JsonSerializer.Deserialize<Dictionary<string, Player>> (File.ReadAllText (BoardFile)) : new Dictionary<string, Player> ();
	}

	static Player Change (string id, Action<Player> change)
	{
		Dictionary<string, Player> board = Read ();
		if (!board.TryGetValue (id, out Player player))
			board [id] = player = new Player ();
		change (player);
		File.WriteAllText (BoardFile, JsonSerializer.Serialize (board));
		return player;
	}

	/// <summary>Sets the player's nickname and answers the nickname stored; a blank one is refused.</summary>
	public static string UpdateInfo (string id, string nick)
	{
		if (string.IsNullOrWhiteSpace (nick))
			throw new ArgumentException ("nick is empty");
		return Change (id, p => p.nick = nick.Trim ()).nick;
	}

	public static int AddScore (string id, int score)
	{
		return Change (id, p => p.score += score).score;
	}

	/// <summary>The best players with a nickname, best first, each {"n": nick, "s": score}.</summary>
	public static List<object> GetTop (int count)
	{
		return Read ().Values.Where (p => p.nick != string.Empty).OrderByDescending (p => p.score).Take (count)
			.Select (p => (object)new Dictionary<string, object> { { "n", p.nick }, { "s", p.score } }).ToList ();
	}
}
