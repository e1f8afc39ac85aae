/// <summary>
/// One leaderboard entry.
/// </summary>
public class Score
{
	public string playerId;
	public string alias;
	public long score;
	public string formattedScore;
	public int rank;
	public Leaderboards leaderboard;
	public LeaderboardPlayerScopes scope;
}
