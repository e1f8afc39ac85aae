// Stand-in for the Play Games plugin: one page of loaded leaderboard scores.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class LeaderboardScoreData
	{
		public string Id { get; private set; }
		public ulong ApproximateCount { get; private set; }
		public IScore[] Scores { get; private set; }

		public LeaderboardScoreData(string id, ulong approximateCount, IScore[] scores)
		{
			Id = id;
			ApproximateCount = approximateCount;
			Scores = scores;
		}
	}
}
