/*
 * Connects the game's score manager to Game Center through Unity's Social API: it logs the player
 * in, opens the native leaderboard and achievement screens, fetches a small window of scores
 * around the player, and sends queued scores and achievement progress. Pending items live in the
 * unreportedScores and unreportedAchievements dictionaries inherited from ScoreManager. The
 * coroutines here work through those dictionaries and remove entries once they have been reported.
 * Most entry points first start a login when ScoreNetworkEnabled is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MASScoreManager : ScoreManager
{
	/// <summary>
	/// Makes sure the default achievement completion banner is turned on only once per instance.
	/// </summary>
	private bool showBannerSetting;

	/// <summary>
	/// Cache of fetched player profiles keyed by user id, created at the end of a login pass and
	/// used to attach names to leaderboard rows.
	/// </summary>
	private Dictionary<string, UnityEngine.SocialPlatforms.IUserProfile> userProfiles;
	private UnityEngine.SocialPlatforms.ILeaderboard lb;

	public bool GameCenterPlayerAuthed {
		get {
			return UnityEngine.Social.localUser.authenticated;
		}
	}

	public string GameCenterAlias {
		get {
			return UnityEngine.Social.localUser.userName;
		}
	}
	
	public string GameCenterId {
		get {
			return UnityEngine.Social.localUser.id;
		}
	}
	
	protected override void Login() {
		StartCoroutine(GameCenterLogin());
	}
	
	private IEnumerator GameCenterLogin() {
		Debug.Log("ScoreManager: LOGGING IN!");
		
		// Already authenticated: skip the rest, including the banner and cache setup.
		if (GameCenterPlayerAuthed)	yield break;
		
		UnityEngine.Social.localUser.Authenticate(PlayerLogin);
		
		// Polls each frame until authentication lands or the network flag turns off, so the
		// coroutine can end without a login.
		while (!GameCenterPlayerAuthed && ScoreNetworkEnabled) {
			yield return null;
		}
		
		Debug.Log ("Logged in");
		
		if (!showBannerSetting) {
			showBannerSetting = true;
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(showBannerSetting);
		}

		if (userProfiles == null)
			userProfiles = new Dictionary<string, UnityEngine.SocialPlatforms.IUserProfile>();
	}
	
	public override void ShowLeaderboardAllTime(WorldLevel level) {
		ShowLeaderboard(UnityEngine.SocialPlatforms.TimeScope.AllTime, level);
	}
	
	public override void ShowLeaderboardWeek(WorldLevel level) {
		ShowLeaderboard(UnityEngine.SocialPlatforms.TimeScope.Week, level);
	}
	
	public override void ShowLeaderboardToday(WorldLevel level) {
		ShowLeaderboard(UnityEngine.SocialPlatforms.TimeScope.Today, level);
	}
	
	protected void ShowLeaderboard(UnityEngine.SocialPlatforms.TimeScope scope, WorldLevel level) {
		if (!ScoreNetworkEnabled)
			Login();
		
		// Login only starts a coroutine, so on a first call this check usually fails and the UI is
		// not shown until a later call.
		if (GameCenterPlayerAuthed)
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI(level.ToLeaderboardId(), scope);
	}
	
	public override void ShowAchievements() {
		if (!ScoreNetworkEnabled)
			Login();
		
		if (GameCenterPlayerAuthed)
			UnityEngine.Social.ShowAchievementsUI();
	}
	
	public override void GetLeaderboard(WorldLevel level, System.Action<List<ScoreboardEntry>, bool> onComplete) {
		base.GetLeaderboard(level, onComplete);
		StartCoroutine(GetLeaderboardInternal(level, onComplete));
	}
	
	private IEnumerator GetLeaderboardInternal(WorldLevel level, System.Action<List<ScoreboardEntry>, bool> onComplete) {
		while (netReportingScores)	yield return null;
		// Waits for the whole login coroutine, unlike the entry points that only start it.
		if (!ScoreNetworkEnabled)	yield return StartCoroutine (GameCenterLogin ());
		if (!GameCenterPlayerAuthed) {
			if (onComplete != null)
		    	onComplete(null, true);
			yield break;
		}
		
		yield return new WaitForSeconds(1f);
		
		lb = UnityEngine.Social.CreateLeaderboard();
		lb.id = level.ToLeaderboardId();
		bool loaded = false;
		// The first load is only used to learn the local player's rank.
		lb.LoadScores(success => loaded = true);
		while (!loaded)	yield return null;
		// A window of 3 rows that starts one rank above the player, e.g. rank 5 gives ranks 4 to
		// 6, while rank 1 or 0 gives Max(1, 0) = 1 and so ranks 1 to 3.
		lb.range = new UnityEngine.SocialPlatforms.Range(Mathf.Max(1, lb.localUserScore.rank - 1), 3);
		lb.LoadScores(success => {		
				if (success)	NetworkSucceeded ();
						
				var scoreboard = lb.scores;
				List<ScoreboardEntry> scores = new List<ScoreboardEntry>();
				List<string> newProfiles = new List<string>();
				
				for (int i = 0; i < scoreboard.Length; i++) {
					if (!userProfiles.ContainsKey(scoreboard[i].userID)) {
						newProfiles.Add(scoreboard[i].userID);
					}
					
					ScoreboardEntry entry = new ScoreboardEntry();
					entry.userId = scoreboard[i].userID;
					entry.rank = scoreboard[i].rank;
					entry.score = (int)scoreboard[i].value;
					scores.Add(entry);
				}
				
				// The local player's id is always requested, so newProfiles is never empty here.
				if (!newProfiles.Contains(UnityEngine.Social.localUser.id)) {
					newProfiles.Add(UnityEngine.Social.localUser.id);
				}
				if (newProfiles.Count > 0 && scores.Count > 0) {
					UnityEngine.Social.LoadUsers(newProfiles.ToArray(), profiles => {
						for (int i = 0; i < profiles.Length; i++) {
							// Profiles that are already cached are left as they are.
							if (!userProfiles.ContainsKey(profiles[i].id))
								userProfiles[profiles[i].id] = profiles[i];
						} 
						for (int i = 0; i < scores.Count; i++) {
							if (userProfiles.ContainsKey(scores[i].userId)) {
								scores[i].name = userProfiles[scores[i].userId].userName;
							}
						}

						if (scores.Count > 0) {
							if (onComplete != null)
								onComplete(scores, false);
						} else {
							if (onComplete != null)
								onComplete(scores, true);
						}
					});
				} else {
					if (onComplete != null)
						onComplete(null, true);
				}
				
				
				
				
			});

		
		
		yield break;
	}
	
	public override void ReportLevelScore(WorldLevel level, int score) {
		base.ReportLevelScore(level, score);
		StartCoroutine(ReportScoresToGameCenter());
		
	}
	
	private IEnumerator ReportScoresToGameCenter() {
		// The keys are copied because success callbacks remove entries while the loop is still
		// running.
		var unreported = new List<string>(unreportedScores.Keys);
		
		foreach(string leaderboardId in unreported) {
			// An earlier callback may already have removed this key.
			if (unreportedScores.ContainsKey(leaderboardId)) {
				long value = unreportedScores[leaderboardId];
				UnityEngine.Social.ReportScore(value, leaderboardId, success => {
					if (success) {
						NetworkSucceeded();
						unreportedScores.Remove(leaderboardId);
					}
				});
				
				//don't spam game center or things get unhappy
				if (leaderboardId != unreported[unreported.Count-1])	yield return StartCoroutine (Utilities.WaitForRealtime(0.1f));
			}
		}
	}
	
	public override void ReportAchievement(Achievement achievement, float percentComplete) {
		base.ReportAchievement(achievement, percentComplete);
		StartCoroutine(ReportAchievementsToGameCenter());
	}
	
	private IEnumerator ReportAchievementsToGameCenter() {
		// Stops a second run from starting while one is already waiting or sending.
		if (netReportingAchievements)	yield break;
		netReportingAchievements = true;
		
		yield return StartCoroutine (Utilities.WaitForRealtime(0.25f));
		
		// Runs the login pass only when ScoreNetworkEnabled is true.
		if (ScoreNetworkEnabled)	yield return StartCoroutine (GameCenterLogin ());
		
		if (GameCenterPlayerAuthed) {
			var achievements = new List<Achievement>(unreportedAchievements.Keys);
				
			foreach(Achievement achievement in achievements) {
				if (unreportedAchievements.ContainsKey(achievement)) {
					float percentComplete = unreportedAchievements[achievement];
					
					UnityEngine.Social.ReportProgress(achievement.ToString(), percentComplete, success => {
					});		
								
					// Waits 0.1 s between reports, except after the last one.
					if (achievement != achievements[achievements.Count-1])
					yield return StartCoroutine (Utilities.WaitForRealtime(0.1f));

					// The entry is removed after the pause whether or not the report succeeded.
					unreportedAchievements.Remove(achievement);
				}
			}
		}

		netReportingAchievements = false;
		
	}
	
	private void PlayerLogin(bool success) {
		if (success) {
			NetworkSucceeded();

			// Pending scores are sent as soon as login succeeds.
			if (unreportedScores.Count > 0)
				StartCoroutine(ReportScoresToGameCenter());
		} else {
			NetworkFailed("PlayerLogin: Login Failed");
		}
	}
}
