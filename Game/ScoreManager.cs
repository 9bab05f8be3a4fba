using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the score managers. Scores and achievements are queued here; each manager sends them to
/// its service and overrides what that service offers.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	/// <summary>
	/// Keyed by leaderboard id, so a level's later unsent score replaces its earlier one instead of
	/// queueing both.
	/// </summary>
	protected internal Dictionary<string, long> unreportedScores = new Dictionary<string, long>();
	protected internal Dictionary<Achievement, float> unreportedAchievements = new Dictionary<Achievement, float>();
	protected bool netReportingScores;
	protected bool netReportingAchievements;

	public bool ScoreNetworkEnabled { get; private set; }

	/// <summary>
	/// The network starts enabled before Init logs in, so a subclass's login can still turn it off
	/// through NetworkFailed.
	/// </summary>
	void Awake() {
		ScoreNetworkEnabled = true;
		Init();
	}

	protected virtual void Init() {
		Login();
	}

	protected virtual void Login() {}

	public virtual void ShowLeaderboardAllTime(WorldLevel level) {}

	public virtual void ShowLeaderboardWeek(WorldLevel level) {}

	public virtual void ShowLeaderboardToday(WorldLevel level) {}

	public virtual void ShowAchievements() {}

	public virtual void HideAchievements() {}

	public virtual void ShowNextAchievements() {}

	public virtual void ShowPrevAchievements() {}

	public virtual void GetLeaderboard(WorldLevel level, System.Action<List<ScoreboardEntry>, bool> onComplete) {}

	public virtual void ReportLevelScore(WorldLevel level, int score) {
		unreportedScores[level.ToLeaderboardId()] = score;
	}

	public virtual void ReportAchievement(Achievement achievement, float percentComplete) {
		unreportedAchievements[achievement] = percentComplete;
	}

	protected void NetworkSucceeded() {
		ScoreNetworkEnabled = true;
	}

	protected void NetworkFailed(string reason) {
		ScoreNetworkEnabled = false;
		Debug.Log("ScoreManager: network off: " + reason);
	}
}
