// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms: a local platform that keeps the local user's best scores and achievement progress in persistentDataPath/Social.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get
			{
				if (_active == null)
				{
					_active = new Local();
				}
				return _active;
			}
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's IUserProfile also has isFriend, state and image; only userName and id exist here.
	/// </summary>
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	/// <summary>
	/// Unity's IScore also has leaderboardID, date and ReportScore, which are not declared here.
	/// </summary>
	public interface IScore
	{
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
		int rank { get; }
	}

	/// <summary>
	/// Unity's ISocialPlatform also has LoadAchievements, LoadAchievementDescriptions,
	/// CreateLeaderboard and CreateAchievement; only these members are declared here.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		private class Data
		{
			public Dictionary<string, long> scores = new Dictionary<string, long>();
			public Dictionary<string, double> achievements = new Dictionary<string, double>();
		}

		private LocalUser _localUser = new LocalUser();
		private Data _data;
		private string _loadedPath;

		private static string filePath { get { return Path.Combine(Application.persistentDataPath, "Social.json"); } }

		private Data data
		{
			get
			{
				if (_data == null || _loadedPath != Application.persistentDataPath)
				{
					_loadedPath = Application.persistentDataPath;
					_data = File.Exists(filePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(filePath)) : new Data();
				}
				return _data;
			}
		}

		private void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(filePath, JsonConvert.SerializeObject(data, Formatting.Indented));
		}

		public ILocalUser localUser { get { return _localUser; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("[Social] ReportScore " + score + " to " + board);
			long best;
			if (!data.scores.TryGetValue(board, out best) || score > best)
			{
				data.scores[board] = score;
				Write();
			}
			if (callback != null)
			{
				callback(true);
			}
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
			double old;
			if (!data.achievements.TryGetValue(achievementID, out old) || progress > old)
			{
				data.achievements[achievementID] = progress;
				Write();
			}
			if (callback != null)
			{
				callback(true);
			}
		}

		// Only the local user's own score is known.
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			long best;
			if (data.scores.TryGetValue(leaderboardID, out best))
			{
				callback(new IScore[] { new Score(_localUser.id, best, 1) });
			}
			else
			{
				callback(new IScore[0]);
			}
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			List<IUserProfile> users = new List<IUserProfile>();
			foreach (string id in userIDs)
			{
				if (id == _localUser.id)
				{
					users.Add(_localUser);
				}
			}
			callback(users.ToArray());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[Social] ShowAchievementsUI");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Social] ShowLeaderboardUI");
		}
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		private bool _authenticated;

		public string userName { get { return "Player"; } }
		public string id { get { return "local_player"; } }
		public bool authenticated { get { return _authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("[Social] Authenticate " + id);
			_authenticated = true;
			if (callback != null)
			{
				callback(true);
			}
		}
	}

	public class Score : IScore
	{
		public Score(string userID, long value, int rank)
		{
			this.userID = userID;
			this.value = value;
			this.rank = rank;
		}

		public string userID { get; private set; }
		public long value { get; private set; }
		public int rank { get; private set; }
		public string formattedValue { get { return value.ToString(); } }
	}
}
