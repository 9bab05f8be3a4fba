// The engine's part for the score managers: it makes the manager's GameObject, runs frames and
// calls the manager as the game's menus would, one typed command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args) {
		// Any first argument other than scoreloop picks the Game Center manager.
		bool scoreloop = args.Length > 0 && args[0] == "scoreloop";
		var gameObject = new GameObject("ScoreManager");
		// The board is made before the manager is added, as the title scene would already have it
		// in place.
		if (scoreloop)
			MakeTitleBoard();
		ScoreManager manager = scoreloop ? gameObject.AddComponent<ScoreloopManager>() : gameObject.AddComponent<MASScoreManager>();
		// A second of frames runs so that sign-in can finish before the alias or user id is
		// printed.
		Engine.Run(1f);
		var gameCenter = manager as MASScoreManager;
		Console.WriteLine("Signed in: " + (gameCenter != null ? gameCenter.GameCenterAlias + " (" + gameCenter.GameCenterId + ")" : Reign.ScoreManager.UserID));
		string commands = "Commands: score W L N | leaderboard W L | alltime W L | week W L | today W L | achievement NAME PERCENT | achievements"
			+ (scoreloop ? " | next | prev | hide" : "");
		Console.WriteLine(commands);

		for (string line; (line = Console.ReadLine()) != null;) {
			// An empty line gives no words. words[0] in Run then throws IndexOutOfRangeException,
			// which counts as an unknown command.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (!Run(manager, words, scoreloop)) {
				Console.WriteLine(commands);
				continue;
			}
			// Three seconds of frames let callbacks and banners run before the board and the drawn
			// banners are printed.
			Engine.Run(3f);
			if (scoreloop && (words[0] == "achievements" || words[0] == "next" || words[0] == "prev")) {
				// The board has exactly 10 slots, the count MakeTitleBoard makes.
				for (int i = 0; i < 10; i++) {
					var icon = ScoreloopManager.TitleIcons[i];
					Console.WriteLine("  " + ScoreloopManager.TitleNames[i].text + " | " + ScoreloopManager.TitleDescs[i].text
						+ (icon.enabled ? " | " + icon.material.mainTexture.name : ""));
				}
			}
			foreach (var drawn in GUI.drawn)
				Console.WriteLine("Award banner drew: " + drawn.Value?.name);
		}
	}

	static bool Run(ScoreManager manager, string[] words, bool scoreloop) {
		try {
			switch (words[0]) {
			// Takes world, level and score. A missing word or a non-number throws, and the catch
			// below turns that into printing the commands.
			case "score": manager.ReportLevelScore(Level(words), int.Parse(words[3])); return true;
			case "leaderboard": manager.GetLeaderboard(Level(words), PrintLeaderboard); return true;
			case "alltime": manager.ShowLeaderboardAllTime(Level(words)); return true;
			case "week": manager.ShowLeaderboardWeek(Level(words)); return true;
			case "today": manager.ShowLeaderboardToday(Level(words)); return true;
			case "achievements": manager.ShowAchievements(); return true;
			case "next" when scoreloop: manager.ShowNextAchievements(); return true;
			case "prev" when scoreloop: manager.ShowPrevAchievements(); return true;
			case "hide" when scoreloop: manager.HideAchievements(); return true;
			// TryParse also accepts a number such as 99, and IsDefined rejects it. The percent is
			// parsed invariantly, so 2.5 is valid and 2,5 is not.
			case "achievement" when Enum.TryParse(words[1], out Achievement achievement) && Enum.IsDefined(achievement):
				manager.ReportAchievement(achievement, float.Parse(words[2], CultureInfo.InvariantCulture));
				return true;
			}
		} catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException) {
		}
		return false;
	}

	static WorldLevel Level(string[] words) => new WorldLevel(int.Parse(words[1]), int.Parse(words[2]));

	static void PrintLeaderboard(List<ScoreboardEntry> scores, bool failed) {
		if (scores == null || failed)
			Console.WriteLine("Leaderboard: failed");
		else
			scores.ForEach(entry => Console.WriteLine("  " + entry.rank + ". " + entry.name + " " + entry.score));
	}

	// Makes the title scene's achievement board, as loading that scene would.
	public static void MakeTitleBoard() {
		ScoreloopManager.TitleAchievementBoard = new GameObject("TitleAchievementBoard");
		ScoreloopManager.TitleAchievementBoardBackground = new GameObject("TitleAchievementBoardBackground");
		ScoreloopManager.TitleIcons = new Renderer[10];
		ScoreloopManager.TitleNames = new TextMesh[10];
		ScoreloopManager.TitleDescs = new TextMesh[10];
		for (int i = 0; i < 10; i++) {
			ScoreloopManager.TitleIcons[i] = new GameObject("TitleIcon" + i).AddComponent<Renderer>();
			ScoreloopManager.TitleNames[i] = new GameObject("TitleName" + i).AddComponent<TextMesh>();
			ScoreloopManager.TitleDescs[i] = new GameObject("TitleDesc" + i).AddComponent<TextMesh>();
		}
	}
}
