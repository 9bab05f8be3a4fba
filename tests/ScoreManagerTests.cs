/*
 * Tests run the Game Center and Scoreloop score managers on the engine stubs and check what they
 * report, queue, draw and print. Each test sends Console output to a StringWriter so printed
 * boards and achievements can be searched, and Dispose restores the console and resets Engine and
 * Reign.ScoreManager. Start and Read advance Engine time after each call so work the managers
 * schedule gets to run. Parallel runs are turned off for the assembly because these tests share
 * static state such as the console and Social.Active.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScoreManagerTests : IDisposable
{
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter console = new StringWriter();

	public ScoreManagerTests() => Console.SetOut(console);

	public void Dispose() {
		Console.SetOut(stdout);
		Engine.Reset();
		Reign.ScoreManager.Reset();
	}

	static T Start<T>() where T : ScoreManager, new() {
		// The title board is built before the component is added, and one second of engine time
		// lets the manager's start-up work, sign-in included, finish before the test acts.
		Program.MakeTitleBoard();
		var manager = new GameObject("ScoreManager").AddComponent<T>();
		Engine.Run(1f);
		return manager;
	}

	static string Read(ScoreManager manager, int world, int level) {
		string result = null;
		// The callback writes each score as "rank name score", joined by commas, writes "none" for
		// a null list and appends " failed" when failed is set; a refused sign-in, for example,
		// gives "none failed".
		manager.GetLeaderboard(new WorldLevel(world, level), (scores, failed) =>
			result = (scores == null ? "none" : string.Join(", ", scores.Select(e => e.rank + " " + e.name + " " + e.score))) + (failed ? " failed" : ""));
		// Two seconds of engine time let the request finish; if the callback never runs, result
		// stays null.
		Engine.Run(2f);
		return result;
	}

	[Fact]
	public void GameCenterSignsInAndSendsScoresQueuedWhileSignedOut() {
		Social.Active.refuseSignIn = true;
		var manager = Start<MASScoreManager>();
		manager.ReportLevelScore(new WorldLevel(1, 1), 500);
		Engine.Run(1f);
		// While sign-in is refused the reported score stays queued.
		Assert.Single(manager.unreportedScores);

		Social.Active.refuseSignIn = false;
		// With sign-in now allowed, the test expects ShowAchievements to sign in again, after
		// which the queue is sent and the completion banner is on.
		manager.ShowAchievements();
		Engine.Run(1f);
		Assert.Equal(("LocalPlayer", "G:1"), (manager.GameCenterAlias, manager.GameCenterId));
		Assert.True(Social.Active.completionBanner);
		Assert.Empty(manager.unreportedScores);
	}

	[Fact]
	public void GameCenterLeaderboardNamesAndRanksOtherPlayers() {
		var manager = Start<MASScoreManager>();
		Social.Active.AddScore("G:2", "Ann", "JL1_W1L1", 900);
		Social.Active.AddScore("G:3", "Bob", "JL1_W1L1", 100);
		Social.Active.AddScore("G:4", "Cy", "JL1_W1L1", 950);
		manager.ReportLevelScore(new WorldLevel(1, 1), 500);
		manager.ReportLevelScore(new WorldLevel(1, 2), 700);
		// Board JL1_W1L1 ranks Cy 950, Ann 900, LocalPlayer 500, Bob 100 as 1 to 4; the expected
		// text leaves out Cy at rank 1, and the 700 goes to the level 2 board, JL1_W1L2.
		Assert.Equal("2 Ann 900, 3 LocalPlayer 500, 4 Bob 100", Read(manager, 1, 1));
	}

	[Fact]
	public void GameCenterLeaderboardFailsWhenSignInIsRefused() {
		Social.Active.refuseSignIn = true;
		Assert.Equal("none failed", Read(Start<MASScoreManager>(), 1, 1));
	}

	[Fact]
	public void GameCenterShowsLeaderboardForScope() {
		var manager = Start<MASScoreManager>();
		manager.ReportLevelScore(new WorldLevel(3, 2), 500);
		manager.ShowLeaderboardWeek(new WorldLevel(3, 2));
		// The heading names the board built from world 3, level 2 and the Week scope, followed by
		// the single score.
		Assert.Contains("leaderboard JL1_W3L2 (Week):\n  1. LocalPlayer 500", console.ToString());
	}

	[Fact]
	public void GameCenterReportsAndShowsAchievements() {
		var manager = Start<MASScoreManager>();
		manager.ReportAchievement(Achievement.TapAnimals, 50f);
		manager.ReportAchievement(Achievement.Credits, 100f);
		Engine.Run(1f);
		// Signed in, both reports go out within a second, leaving nothing queued.
		Assert.Empty(manager.unreportedAchievements);
		manager.ShowAchievements();
		Assert.Contains("TapAnimals 50%\n  Credits 100%", console.ToString());
	}

	[Fact]
	public void ScoreloopBoardPagesThroughAllAchievements() {
		var manager = Start<ScoreloopManager>();
		Assert.True(Reign.ScoreManager.IsAuthenticated);
		manager.ShowAchievements();
		Assert.Equal("TapAnimals", ScoreloopManager.TitleNames[0].text);
		// Three pages forward, then three back, should land on the first page again.
		for (int i = 0; i < 3; i++)
			manager.ShowNextAchievements();
		Assert.Equal("BeatLevel3Beards", ScoreloopManager.TitleNames[6].text);
		// Slot 7 on the last page is disabled because that page holds fewer achievements than
		// there are slots.
		Assert.False(ScoreloopManager.TitleIcons[7].enabled);
		for (int i = 0; i < 3; i++)
			manager.ShowPrevAchievements();
		Assert.Equal("Click the animals in Cabin 200 times.", ScoreloopManager.TitleDescs[0].text);
		manager.HideAchievements();
		Assert.False(ScoreloopManager.TitleAchievementBoardBackground.activeSelf);
	}

	[Fact]
	public void ScoreloopLeaderboardRanksReportedScore() {
		var manager = Start<ScoreloopManager>();
		Reign.ScoreManager.AddScore("Ann", "JL1_W2L10", 900);
		manager.ReportLevelScore(new WorldLevel(2, 10), 500);
		// Ann's 900 outranks the reported 500, while a board nothing was reported to (world 4,
		// level 1) gives a null list and failure.
		Assert.Equal("1 Ann 900, 2 BB10Player 500", Read(manager, 2, 10));
		Assert.Equal("none failed", Read(manager, 4, 1));
	}

	[Fact]
	public void ScoreloopReportsOnlyNewCompletedAchievements() {
		var manager = Start<ScoreloopManager>();
		manager.ReportAchievement(Achievement.Credits, 50f);
		Engine.Run(1f);
		// A report at 50 percent is not a completion, so nothing is drawn.
		Assert.Empty(GUI.drawn);
		manager.ReportAchievement(Achievement.Credits, 100f);
		Engine.Run(1f);
		// Completing the achievement draws the award background first, then its text.
		Assert.Equal(new[] { "BB10Achievements/BlackBerryAwardBackground", "credits (achieved)" }, GUI.drawn.Select(d => d.Value.name));
		manager.ReportAchievement(Achievement.Credits, 100f);
		// A repeated completion is not reported again; only a console message appears.
		Assert.Contains("Already has Achievement: Credits", console.ToString());
	}
}
