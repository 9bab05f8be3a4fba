/// <summary>
/// One row of a leaderboard, as handed to the GetLeaderboard callback.
/// </summary>
public class ScoreboardEntry
{
	public string userId;
	public string name;
	public int rank;
	public int score;
}
