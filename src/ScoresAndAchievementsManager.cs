using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public enum Leaderboards
{
	Best_Score,
	Best_Daily_Challenge_Streak,
	Sunday,
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday
}

public enum LeaderboardTimeScopes
{
	AllTime,
	Weekly,
	Daily,
	Today = Daily
}

public enum LeaderboardPlayerScopes
{
	Friends,
	Global
}

public enum ScoreLoadStates
{
	Idle,
	GlobalScores,
	Done,
	Error
}

/// <summary>
/// Leaderboards and achievements of the signed-in player. Keeps the loaded scores of every
/// leaderboard; the service itself is the subclass, which is also the singleton.
/// </summary>
public abstract class ScoresAndAchievementsManager
{
	private static ScoresAndAchievementsManager _instance;

	protected bool _achievementsSupported;
	protected bool _leaderboardsSupported;
	protected bool _profilePhotosSupported;
	protected ScoreLoadStates _scoreLoadState = ScoreLoadStates.Idle;
	protected string _localPlayerId;

	private Dictionary<Leaderboards, ScoreSet> _scoreSets = new Dictionary<Leaderboards, ScoreSet>();

	/// <summary>
	/// The service starts, and signs in, on first use.
	/// </summary>
	public static ScoresAndAchievementsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ScoresAndAchievementsManagerGooglePlay();
				_instance.Start();
			}
			return _instance;
		}
	}

	public ScoresAndAchievementsManager()
	{
		foreach (Leaderboards leaderboard in Enum.GetValues(typeof(Leaderboards)))
		{
			_scoreSets[leaderboard] = new ScoreSet();
		}
	}

	public ScoreLoadStates scoreLoadState
	{
		get { return _scoreLoadState; }
	}

	public bool connected
	{
		get { return UnityEngine.Social.localUser.authenticated; }
	}

	/// <summary>
	/// The id of the signed-in player, or of the last one seen while signed out.
	/// </summary>
	public string localPlayerId
	{
		get
		{
			if (connected)
			{
				_localPlayerId = UnityEngine.Social.localUser.id;
			}
			return _localPlayerId;
		}
	}

	public ScoreSet GetScoreSet(Leaderboards leaderboard)
	{
		return _scoreSets[leaderboard];
	}

	/// <summary>
	/// Forgets the player and the scores loaded for them.
	/// </summary>
	public virtual void SignOut()
	{
		Debug.Log("[ScoresAndAchievementsManager] SignOut");
		_localPlayerId = null;
		_scoreLoadState = ScoreLoadStates.Idle;
		foreach (Leaderboards leaderboard in Enum.GetValues(typeof(Leaderboards)))
		{
			_scoreSets[leaderboard] = new ScoreSet();
		}
	}

	public abstract void Start();

	public abstract void ReportAchievement(Achievements achievement, float progress);

	public abstract void ResetAchievements();

	public abstract void ReportScore(long score, Leaderboards leaderboard);

	public abstract void LoadScores(Leaderboards leaderboard, LeaderboardTimeScopes timeScope, bool force = false);

	public abstract void LoadScoresForLocalPlayer(Leaderboards leaderboard);

	public abstract void LoadPlayerData(string playerId);

	public abstract Texture GetProfilePhotoTexture(string playerId);

	public abstract void ShowLeaderboard(Leaderboards leaderboard, LeaderboardTimeScopes timeScope = LeaderboardTimeScopes.AllTime);

	public abstract void ShowAchievements();
}
