using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// The challenge sets (EASY, HARD, SPEED) read from Resources/Challenges.json, and the player's
/// progress on them (unlocked, attempts, clears, best score), saved separately and laid over the
/// sets on Load.
/// </summary>
public class ChallengesData
{
	private static ChallengesData _instance;

	public static ChallengesData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ChallengesData();
			}
			return _instance;
		}
	}

	private const string _key = "Challenges";
	private const string _dataPath = "Challenges";

	public List<ChallengeSet> challengeSets;

	public ChallengesData()
	{
		CreateChallengeSets();
	}

	/// <summary>
	/// Reads the sets from the data file. Each challenge gets its set id and a number that is
	/// unique over all sets (splatters are kept per challenge number); only the challenges the data
	/// marks unlocked start unlocked.
	/// </summary>
	private void CreateChallengeSets()
	{
		TextAsset textAsset = Resources.Load(_dataPath) as TextAsset;
		challengeSets = new List<ChallengeSet>(JsonReader.Deserialize<ChallengeSet[]>(textAsset.text));

		int challengeNr = 0;
		foreach (ChallengeSet challengeSet in challengeSets)
		{
			challengeSet.challengesById.Clear();
			foreach (ChallengeInfo challengeInfo in challengeSet.challenges)
			{
				challengeInfo.challengesSetId = challengeSet.challengeSetId;
				challengeInfo.challengeNr = challengeNr;
				challengeSet.challengesById.Add(challengeInfo.challengeId, challengeInfo);
				challengeNr++;
			}
		}
	}

	/// <summary>
	/// Saved progress of challenges that are no longer in the data is ignored; bad data leaves the
	/// defaults.
	/// </summary>
	public void Load()
	{
		CreateChallengeSets();

		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				ChallengeInfo[] savedChallenges = JsonReader.Deserialize<ChallengeInfo[]>(savedData.decryptedData);
				foreach (ChallengeInfo savedChallenge in savedChallenges)
				{
					ChallengeSet challengeSet = GetChallengeSet(savedChallenge.challengesSetId);
					ChallengeInfo challengeInfo;
					if (challengeSet != null && challengeSet.challengesById.TryGetValue(savedChallenge.challengeId, out challengeInfo))
					{
						challengeInfo.unlocked = challengeInfo.unlocked || savedChallenge.unlocked;
						challengeInfo.attemptCount = savedChallenge.attemptCount;
						challengeInfo.clearCount = savedChallenge.clearCount;
						challengeInfo.bestScore = savedChallenge.bestScore;
					}
				}
			}
			catch (Exception e)
			{
				Debug.Log(string.Empty + e);
				CreateChallengeSets();
			}
		}
	}

	public void Save()
	{
		List<ChallengeInfo> challenges = new List<ChallengeInfo>();
		foreach (ChallengeSet challengeSet in challengeSets)
		{
			challenges.AddRange(challengeSet.challenges);
		}
		SavedData.Save(challenges, _key);
	}

	public void Reset()
	{
		CreateChallengeSets();
		Save();
	}

	public void UnlockAllChallenges()
	{
		foreach (ChallengeSet challengeSet in challengeSets)
		{
			foreach (ChallengeInfo challengeInfo in challengeSet.challenges)
			{
				challengeInfo.unlocked = true;
			}
		}
		Save();
	}

	/// <summary>
	/// Null for an unknown set id.
	/// </summary>
	public ChallengeSet GetChallengeSet(string challengeSetId)
	{
		foreach (ChallengeSet challengeSet in challengeSets)
		{
			if (challengeSet.challengeSetId.Equals(challengeSetId))
			{
				return challengeSet;
			}
		}
		return null;
	}

	public int GetChallengeSetCount(string challengeSetId)
	{
		return GetChallengeSet(challengeSetId).challenges.Count;
	}

	/// <summary>
	/// Challenges of the set cleared at least once.
	/// </summary>
	public int GetChallengesClearedCount(string challengeSetId)
	{
		int count = 0;
		foreach (ChallengeInfo challengeInfo in GetChallengeSet(challengeSetId).challenges)
		{
			if (challengeInfo.clearCount > 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Cleared challenges of all sets as a whole percentage, rounded down.
	/// </summary>
	public int CalculateClearPercentage()
	{
		int total = 0;
		int cleared = 0;
		foreach (ChallengeSet challengeSet in challengeSets)
		{
			total += challengeSet.challenges.Count;
			cleared += GetChallengesClearedCount(challengeSet.challengeSetId);
		}
		return cleared * 100 / total;
	}
}
