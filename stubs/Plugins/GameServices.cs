// Stand-in for Google's game-services server and the result types that the scripts name
// (UM_Leaderboard, UM_Score, UM_TimeSpan, GooglePlayerTemplate). No server is reached: one local
// player signs in, and the achievements it unlocks and the best score it submits to each
// leaderboard are kept for the process.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UM_TimeSpan { ALL_TIME, WEEK, TODAY }

public enum LeaderboardCollection { Friends, Global }

public class GooglePlayerTemplate
{
	public string name { get; }
	public GooglePlayerTemplate(string name) { this.name = name; }
}

public class LeaderboardPlayer
{
	public GooglePlayerTemplate GooglePlayPlayer { get; }
	public LeaderboardPlayer(string name) { GooglePlayPlayer = new GooglePlayerTemplate(name); }
}

public class UM_Score
{
	public int Rank { get; }
	public long LongScore { get; }
	public LeaderboardPlayer Player { get; }

	public UM_Score(int rank, long score, string playerName)
	{
		Rank = rank;
		LongScore = score;
		Player = new LeaderboardPlayer(playerName);
	}
}

public class UM_Leaderboard
{
	public List<UM_Score> Scores { get; }
	public UM_Leaderboard(List<UM_Score> scores) { Scores = scores; }

	public UM_Score GetCurrentPlayerScore(UM_TimeSpan timeSpan, LeaderboardCollection collection)
	{
		// This stub ignores the time span and collection and matches on the local player's name
		// only. The plugin returns the player's score for the span and collection asked.
		return Scores.FirstOrDefault(s => s.Player.GooglePlayPlayer.name == GameServices.PlayerName);
	}
}

public static class GameServices
{
	public const string PlayerName = "Local Player";

	static readonly SortedSet<string> achievements = new SortedSet<string>();
	static readonly SortedDictionary<string, Dictionary<string, long>> boards = new SortedDictionary<string, Dictionary<string, long>>();

	public static bool isSignedIn { get; private set; }

	/// <summary>Forgets everything, as a new process would.</summary>
	public static void Reset()
	{
		isSignedIn = false;
		achievements.Clear();
		boards.Clear();
	}

	public static void SignIn()
	{
		isSignedIn = true;
		Debug.Log("Game services: signed in as " + PlayerName);
	}

	public static void SignOut()
	{
		isSignedIn = false;
		Debug.Log("Game services: signed out");
	}

	public static void ReportProgress(string achievementId, float percent)
	{
		if (percent >= 100f) achievements.Add(achievementId);
		Debug.Log("Game services: achievement " + achievementId + " " + percent + "%");
	}

	public static void ReportScore(string leaderboardId, long score)
	{
		if (!boards.ContainsKey(leaderboardId)) boards[leaderboardId] = new Dictionary<string, long>();
		Dictionary<string, long> board = boards[leaderboardId];
		if (!board.ContainsKey(PlayerName) || board[PlayerName] < score) board[PlayerName] = score;
		Debug.Log("Game services: score " + score + " to " + leaderboardId);
	}

	/// <summary>The leaderboard's best scores, ranked; null when it holds none.</summary>
	public static UM_Leaderboard LoadScores(string leaderboardId, LeaderboardCollection collection)
	{
		if (!boards.ContainsKey(leaderboardId)) return null;
		// The collection is ignored here, so Friends and Global give the same list. Google's
		// service keeps the two apart.
		List<KeyValuePair<string, long>> ranked = boards[leaderboardId].OrderByDescending(p => p.Value).ToList();
		return new UM_Leaderboard(ranked.Select((p, i) => new UM_Score(i + 1, p.Value, p.Key)).ToList());
	}

	public static void ShowAchievements()
	{
		Debug.Log("Achievements unlocked: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}

	public static void ShowLeaderboards()
	{
		foreach (KeyValuePair<string, Dictionary<string, long>> board in boards)
			Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(p => p.Value).Select((p, i) => (i + 1) + ". " + p.Key + " " + p.Value)));
	}
}
