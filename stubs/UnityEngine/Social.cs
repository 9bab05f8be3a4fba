// Stand-in for Unity's Social API on Game Center, the sign-in, leaderboard and achievement service
// these machines lack. It keeps in memory what the game reports and answers from it at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// A public field of the concrete platform type, where Unity's Social.Active is an
		/// ISocialPlatform property.
		/// </summary>
		public static GameCenterPlatform Active = new GameCenterPlatform();

		public static ILocalUser localUser => Active.localUser;
		public static ILeaderboard CreateLeaderboard() => new Leaderboard(Active);

		// Stores nothing and answers failure while signed out.
		public static void ReportScore(long score, string board, Action<bool> callback) {
			if (localUser.authenticated)
				Active.Keep(localUser.id, board, score);
			callback(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (!localUser.authenticated)
				return;
			Active.progress[achievementID] = progress;
			callback(true);
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
			callback(userIDs.Where(Active.names.ContainsKey).Select(id => (IUserProfile)new Player(Active, id, Active.names[id])).ToArray());

		/// <summary>
		/// Prints the stored progress to the console, where Unity opens the platform's achievements
		/// view.
		/// </summary>
		public static void ShowAchievementsUI() {
			Console.WriteLine("Game Center achievements:");
			foreach (var achievement in Active.progress)
				Console.WriteLine("  " + achievement.Key + " " + achievement.Value + "%");
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }

	public struct Range
	{
		public int from, count;
		public Range(int fromValue, int valueCount) => (from, count) = (fromValue, valueCount);
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		Range range { get; set; }
		IScore localUserScore { get; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		// Set by a test's own call: sign-in is then refused.
		public bool refuseSignIn;
		public bool completionBanner { get; private set; }
		public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		public readonly ILocalUser localUser;
		internal readonly Dictionary<string, string> names = new Dictionary<string, string>();
		readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

		public GameCenterPlatform() {
			localUser = new Player(this, "G:1", "LocalPlayer");
			names[localUser.id] = localUser.userName;
		}

		// Another player's score, added by a test's own call.
		public void AddScore(string userID, string userName, string board, long value) {
			names[userID] = userName;
			Keep(userID, board, value);
		}

		internal void Keep(string userID, string board, long value) {
			boards.TryAdd(board, new Dictionary<string, long>());
			if (!boards[board].TryGetValue(userID, out long best) || value > best)
				boards[board][userID] = value;
		}

		// Each player's best on the board, highest first, ranked from 1.
		internal IScore[] Ranked(string board) => boards.GetValueOrDefault(board, new Dictionary<string, long>())
			.OrderByDescending(s => s.Value).Select((s, i) => (IScore)new Score(s.Key, s.Value, i + 1)).ToArray();

		/// <summary>
		/// Prints the ranked board to the console, where Unity shows Game Center's own leaderboard
		/// view; the time scope appears only in the heading and filters nothing.
		/// </summary>
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) {
			Console.WriteLine("Game Center leaderboard " + leaderboardID + " (" + timeScope + "):");
			foreach (var score in Social.Active.Ranked(leaderboardID))
				Console.WriteLine("  " + score.rank + ". " + Social.Active.names[score.userID] + " " + score.value);
		}

		public static void ShowDefaultAchievementCompletionBanner(bool value) => Social.Active.completionBanner = value;
	}

	record Player(GameCenterPlatform platform, string id, string userName) : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback) => callback(authenticated = !platform.refuseSignIn);
	}

	record Score(string userID, long value, int rank) : IScore;

	class Leaderboard : ILeaderboard
	{
		readonly GameCenterPlatform platform;

		public Leaderboard(GameCenterPlatform platform) {
			this.platform = platform;
			localUserScore = new Score(platform.localUser.id, 0, 0);
		}

		public string id { get; set; }
		public Range range { get; set; }
		public IScore localUserScore { get; private set; }
		public IScore[] scores { get; private set; } = new IScore[0];

		// Ranks the board and keeps the scores within range and the local player's own.
		public void LoadScores(Action<bool> callback) {
			var ranked = platform.Ranked(id);
			localUserScore = ranked.FirstOrDefault(s => s.userID == platform.localUser.id) ?? localUserScore;
			scores = ranked.Where(s => s.rank >= range.from && s.rank < range.from + range.count).ToArray();
			callback(true);
		}
	}
}
