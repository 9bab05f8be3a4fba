// Stand-in for the Reign plug-in's score API, which on BlackBerry 10 reaches the Scoreloop service
// these machines lack. It keeps in memory what the game reports and answers from it at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Reign
{
	public class LeaderboardDesc
	{
		public int Index;
		public string ID;
	}

	public class AchievementDesc
	{
		public string ID, BB10_ScoreloopID, DescOverride;
	}

	public class ScoreDesc
	{
		public LeaderboardDesc[] LeaderboardDescs;
		public AchievementDesc[] AchievementDescs;
		public string BB10_Scoreloop_ID, BB10_Scoreloop_Secret, BB10_Scoreloop_Currency;
	}

	public class Achievement
	{
		public string ID, Name, Desc;
		public bool IsAchieved;
		public Texture AchievedImage, UnachievedImage;
	}

	public class LeaderboardScore
	{
		public string UserName;
		public long Score;
		public int Rank;
	}

	public static class ScoreManager
	{
		static Achievement[] achievements;
		static Dictionary<string, Dictionary<string, long>> boards;

		public static bool IsAuthenticated { get; private set; }
		public static string UserID { get; private set; }

		static ScoreManager() => Reset();

		// Signs out and forgets every board and achievement.
		public static void Reset() {
			achievements = new Achievement[0];
			boards = new Dictionary<string, Dictionary<string, long>>();
			IsAuthenticated = false;
			UserID = null;
		}

		public static void Init(ScoreDesc desc) {
			boards = desc.LeaderboardDescs.ToDictionary(board => board.ID, board => new Dictionary<string, long>());
			achievements = desc.AchievementDescs.Select(a => new Achievement {
				ID = a.ID,
				Name = a.ID,
				Desc = a.DescOverride,
				AchievedImage = new Texture(a.BB10_ScoreloopID + " (achieved)"),
				UnachievedImage = new Texture(a.BB10_ScoreloopID + " (not achieved)")
			}).ToArray();
		}

		public static void Authenticate(Action<bool> callback) {
			IsAuthenticated = true;
			UserID = "BB10Player";
			callback(true);
		}

		public static void RequestAchievements(Action<Achievement[], bool> callback) => callback(achievements, true);

		// Another player's score, added by a test's own call.
		public static void AddScore(string userName, string leaderboardID, long score) {
			if (!boards[leaderboardID].TryGetValue(userName, out long best) || score > best)
				boards[leaderboardID][userName] = score;
		}

		public static void ReportScore(string leaderboardID, double score, Action<bool> callback) {
			bool known = boards.ContainsKey(leaderboardID);
			if (known)
				AddScore(UserID, leaderboardID, (long)score);
			if (callback != null)
				callback(known);
		}

		// Ranks each player's best highest first and answers count of them from offset.
		public static void RequestScores(string leaderboardID, int offset, int count, Action<LeaderboardScore[], bool> callback) {
			if (!boards.ContainsKey(leaderboardID)) {
				callback(null, false);
				return;
			}
			var ranked = boards[leaderboardID].OrderByDescending(s => s.Value)
				.Select((s, i) => new LeaderboardScore { UserName = s.Key, Score = s.Value, Rank = i + 1 });
			callback(ranked.Skip(offset).Take(count).ToArray(), true);
		}

		public static void ReportAchievement(string achievementID, Action<bool> callback) {
			var achievement = achievements.FirstOrDefault(a => a.ID == achievementID);
			if (achievement != null)
				achievement.IsAchieved = true;
			callback(achievement != null);
		}
	}
}
