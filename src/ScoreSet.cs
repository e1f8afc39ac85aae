using System.Collections.Generic;

/// <summary>
/// The loaded scores of one leaderboard.
/// </summary>
public class ScoreSet
{
	public List<Score> friendScores = new List<Score>();
	public List<Score> globalScores = new List<Score>();
	public List<Score> localScores = new List<Score>();
	public int friendRank;
	public int globalRank;
	// A set never loaded counts as loaded long ago, so its first request always loads.
	public float lastScoreLoadTime = -1000f;
}
