// Stand-in for the Play Games plugin: the platform, answering through the engine's local Social service.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform _instance;

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayGamesPlatform();
				}
				return _instance;
			}
		}

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Debug.Log("[PlayGamesPlatform] InitializeInstance");
		}

		// Social.Active stays the local sign-in service.
		public static PlayGamesPlatform Activate()
		{
			Debug.Log("[PlayGamesPlatform] Activate");
			return Instance;
		}

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			Debug.Log("[PlayGamesPlatform] LoadScores " + leaderboardId + " " + start + " " + collection + " " + timeSpan);

			// Scores come from Social.Active, not the Play Games servers, and start, collection
			// and timeSpan are only logged.
			Social.Active.LoadScores(leaderboardId, (IScore[] scores) =>
			{
				if (scores.Length > rowCount)
				{
					Array.Resize(ref scores, rowCount);
				}
				callback(new LeaderboardScoreData(leaderboardId, (ulong)scores.Length, scores));
			});
		}

		public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
		{
			Debug.Log("[PlayGamesPlatform] ShowLeaderboardUI " + leaderboardId + " " + span);

			// No leaderboard UI is shown, and the callback gets Valid at once.
			if (callback != null)
			{
				callback(UIStatus.Valid);
			}
		}
	}
}
