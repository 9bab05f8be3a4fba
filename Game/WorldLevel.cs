/// <summary>
/// A level of a world; each has its own leaderboard.
/// </summary>
public class WorldLevel
{
	public int world;
	public int level;

	public WorldLevel(int world, int level) {
		this.world = world;
		this.level = level;
	}

	public string ToLeaderboardId() {
		return "JL1_W" + world + "L" + level;
	}
}
