// Stand-in for the game services (namespace GameServices, Google Play Games): signs in a local player, keeps each player's best score per leaderboard, shows (prints) a leaderboard.
using System;
using System.Collections.Generic;

namespace GameServices
{
	public static class PlayGames
	{
		private const string LOCAL_PLAYER = "Player";

		private static string s_playerName;
		// leaderboard id -> player name -> best score
		private static Dictionary<string, Dictionary<string, long>> s_leaderboards = new Dictionary<string, Dictionary<string, long>>();

		public static bool IsSignedIn
		{
			get { return s_playerName != null; }
		}

		public static string PlayerName
		{
			get { return s_playerName; }
		}

		public static void SignIn(Action<bool> onResult)
		{
			if (s_playerName == null)
			{
				s_playerName = LOCAL_PLAYER;
				Console.WriteLine("[PlayGames] signed in as " + s_playerName);
			}
			if (onResult != null)
			{
				onResult(true);
			}
		}

		// keeps the player's best score on that leaderboard; false if not signed in
		public static void PostScore(string leaderboardId, long score, Action<bool> onResult)
		{
			if (s_playerName == null || leaderboardId == null)
			{
				Console.WriteLine("[PlayGames] score " + score + " not posted: not signed in");
				if (onResult != null)
				{
					onResult(false);
				}
				return;
			}

			Dictionary<string, long> board;
			if (!s_leaderboards.TryGetValue(leaderboardId, out board))
			{
				board = new Dictionary<string, long>();
				s_leaderboards.Add(leaderboardId, board);
			}
			long best;
			if (!board.TryGetValue(s_playerName, out best) || score > best)
			{
				board[s_playerName] = score;
			}
			Console.WriteLine("[PlayGames] score " + score + " posted to " + leaderboardId);
			if (onResult != null)
			{
				onResult(true);
			}
		}

		// prints the leaderboard, best first
		public static void ShowLeaderboard(string leaderboardId)
		{
			Console.WriteLine("[PlayGames] leaderboard " + leaderboardId + ":");
			Dictionary<string, long> board;
			if (leaderboardId == null || !s_leaderboards.TryGetValue(leaderboardId, out board) || board.Count == 0)
			{
				Console.WriteLine("[PlayGames]   (no scores)");
				return;
			}
			List<KeyValuePair<string, long>> entries = new List<KeyValuePair<string, long>>(board);
			entries.Sort((a, b) =>
			{
				int byScore = b.Value.CompareTo(a.Value);
				return byScore != 0 ? byScore : string.CompareOrdinal(a.Key, b.Key);
			});
			for (int i = 0; i < entries.Count; i++)
			{
				Console.WriteLine("[PlayGames]   " + (i + 1) + ". " + entries[i].Key + " " + entries[i].Value);
			}
		}
	}
}
