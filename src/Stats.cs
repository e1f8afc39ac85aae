/*
 * Keeps persistent player statistics in one shared Stats object, serialized to JSON with
 * DateTimeConverter and stored through SavedData under a single key. Load, Save, Reset,
 * CheckDailyRecord and ResetSessionRecord work on the static _instance rather than on the object
 * they are called on. ResetForNewGame, UpdateAverage and UpdateRecords change the receiver's own
 * fields, so callers should go through Stats.instance. Load replaces _instance, so references
 * taken earlier go stale. UpdateRecords and UpdateAverage read scoreLast, so it must hold the
 * finished game's score first.
 */
#define USE_FLOAT_NUMBERS_AS_STRING

using UnityEngine;
using System.Text;

using JsonFx.Json;

public class Stats
{
	static Stats _instance;

	public static Stats instance
	{
		get
		{
            if (_instance == null)
            {
                _instance = new Stats();
            }

			return _instance;
		}
	}

	public Stats()
	{
	}

	const string _key = "Stats";

	public int gamesPlayed;
	public System.DateTime lastPlayedDate;
    public System.DateTime lastDailyChallengePlayedDateTime;
    public bool skipNextSessionReset;

	public int dailyChallengesPlayed;

	public int adFrequency = 5;

	public int lastIncentivizedAdAtGame;
	public int ignoredUnlockButtons;
	public int tutorialsCompleted;

	public int scoreGame;
	public int scoreGamePerfectRecord;
    public int scoreLast;

    public int scorePrevious;

	public int scoreRecord;
    public int scoreRecordPrevious;

    public int scoreSessionRecord;
    public int scoreSessionRecordPrevious;

	public int scoreDailyRecord;
    public int scoreDailyRecordPrevious;

	public double scoreAverage;
	public int scoreAverageCount;

	public int scoreTotal;

	public int gameOverBitten;
	
	public int previousStartContraption;

	public int diamondsBalance;
	public int lastFreeGiftAmount;
	public int diamondsCollectedGame;
	public int diamondsCollectedRecord;

	public int diamondsCollectedTotal;
	public int diamondsLostTotal;
	public int walkedOffBackTotal;

	public int freeGiftsClaimed;
	public int incenticizedAdsWatched;

	public int gamesUntilRandomRewardShare = 10;

	public bool facebookButtonNeeded;
	public bool rateButtonNeeded;
	public bool unlockButtonNeeded;

	public int lastToGoDisplayedAt;
    
    public int recentScoreIdx;
    public int[] recentScores = new int[12];

    /// <summary>
    /// Returns the newest entry in recentScores, or 0 before any score is stored; once the buffer
    /// is full the index stays at 12 and the newest score is in the last slot.
    /// </summary>
    public int mostRecentScore
    {
        get
        {
            if (recentScoreIdx > 0)
            {
                return recentScores[recentScoreIdx - 1];
            }

            return 0;
        }
    }


	public int medalStreak;
	public int medalStreakRecord;

	public int[] medalsCollected = new int[Ranks.NrOfRanks];

	public int[] medalStreaks = new int[Ranks.NrOfRanks];
	public int[] medalStreaksRecords = new int[Ranks.NrOfRanks];

	/// <summary>
	/// -1 means the previous Normal game earned no medal, or no game has been recorded yet.
	/// </summary>
	public int previousRank = -1;
	public int increasingRankStreak;
	public int increasingRankStreakRecord;

	public int[] scoreFailedToReport = new int[9];

    public float lastReportedCompletionPercentage;

    public int lastReportedGlobalRank = -1;
    public int lastReportedFriendRank = -1;

    /// <summary>
    /// A null SavedData or any deserialization error, such as a missing date key, falls back to a
    /// new Stats with its field defaults.
    /// </summary>
    public void Load()
    {
        SavedData savedData = SavedData.Load(_key);
        
        if (savedData != null)
        {
            try
            {
                JsonReaderSettings settings = new JsonReaderSettings();
                settings.AddTypeConverter(new DateTimeConverter());

                JsonReader reader = new JsonReader(savedData.decryptedData, settings);

                _instance = reader.Deserialize<Stats>();
            }
            catch (System.Exception e)
            {
                Debug.Log(string.Empty + e);
                _instance = new Stats();
            }
        }
        else
        {
            _instance = new Stats();
        }

        // These run against the new _instance: daily records are cleared if the day changed, and
        // session records are cleared unless skipNextSessionReset is set.
        CheckDailyRecord();
        ResetSessionRecord();
    }

    public void Save()
    {
        StringBuilder sb = new StringBuilder();

        JsonWriterSettings settings = new JsonWriterSettings();
        settings.AddTypeConverter(new DateTimeConverter());

        JsonWriter writer = new JsonWriter(sb, settings);

        writer.Write(_instance);

        SavedData.Save(sb.ToString(), _key);
    }

    public void Reset()
    {
        _instance = new Stats();

        Save();
    }

	public void ResetForNewGame(GameModes gameMode)
	{
		scoreGame = 0;
		diamondsCollectedGame = 0;

		// Previous values are copied only when positive, so a zero never overwrites an earlier
		// figure.
		if(gameMode == GameModes.Normal)
		{
			if(scoreLast > 0)
            {
                scorePrevious = scoreLast;
            }

            if(scoreRecord > 0)
            {
                scoreRecordPrevious = scoreRecord;
            }

            if(scoreSessionRecord > 0)
            {
                scoreSessionRecordPrevious = scoreSessionRecord;
            }

            if (scoreDailyRecord > 0)
            {
                scoreDailyRecordPrevious = scoreDailyRecord;
            }
		}
        
        CheckDailyRecord();

        instance.Save();
	}

    public void ResetSessionRecord()
    {
        // The flag spares the session records for one call and is then cleared either way.
        if (!_instance.skipNextSessionReset)
        {
            _instance.scoreSessionRecord = 0;
            _instance.scoreSessionRecordPrevious = 0;
        }

        _instance.skipNextSessionReset = false;
    }

    public void CheckDailyRecord()
    {
        System.DateTime time = System.DateTime.Today;

        // Today is midnight and the converter keeps whole seconds, so a reloaded date still
        // compares equal; any other day clears the daily record.
        if (time.Date != _instance.lastPlayedDate)
        {
            _instance.scoreDailyRecord = 0;
            _instance.scoreDailyRecordPrevious = 0;
        }

        _instance.lastPlayedDate = time;
    }

    /// <summary>
    /// Scans from the highest index down and returns the first, and so highest, i with score &gt;=
    /// scoreForRank[i], or -1 if there is none; for example, thresholds 10, 20, 30 and a score of
    /// 25 give 1.
    /// </summary>
    public int DetermineRankFromScore (int score)
	{
        for (int i = Medal.scoreForRank.Length - 1; i >= 0; i--)
		{
            if (score >= Medal.scoreForRank[i])
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// rank must be a valid index, not the -1 from DetermineRankFromScore; returns the highest
	/// state index whose medal threshold is met.
	/// </summary>
	public int DetermineRankState (int rank)
	{
		int medalCount = medalsCollected[rank];

		for (int i = Medal.rankStatesValues.Length-1; i >= 0; i--)
		{
			if (medalCount >= Medal.rankStatesValues[i])
			{
                return i;
			}
        }

        return Rank_States.None;
	}

    public void UpdateAverage(GameModes gameMode)
    {
        if (gameMode == GameModes.Normal)
        {
            scoreAverageCount++;
            // Running mean: an average of 10 over 2 games plus a score of 16 gives 10 + (16 - 10)
            // / 3 = 12.
            scoreAverage += (scoreLast - scoreAverage) / scoreAverageCount;
        }
    }

	public void UpdateRecords(GameModes gameMode)
    {
        if (gameMode == GameModes.Normal)
        {
            scoreTotal += scoreLast;

            if (scoreLast > scoreRecord)
            {
                scoreRecord = scoreLast;
            }

            if (scoreLast > scoreDailyRecord)
            {
                scoreDailyRecord = scoreLast;
            }

            if (scoreLast > scoreSessionRecord)
            {
                scoreSessionRecord = scoreLast;
            }

            

            // Once all 12 slots are filled, older scores shift left and the newest goes in the
            // last slot; recentScoreIdx stops at 12.
            if (recentScoreIdx >= recentScores.Length)
            {
                for (int i = 0; i < recentScores.Length - 1; i++)
                {
                    recentScores[i] = recentScores[i + 1];
                }

                recentScores[recentScores.Length - 1] = scoreLast;

            }
            else
            {
                recentScores[recentScoreIdx++] = scoreLast;
            }
           

            int rank = DetermineRankFromScore (scoreLast);

            if (rank >= 0)
            {
                medalsCollected[rank]++;

                medalStreaks[rank]++;
                medalStreak++;

                // medalStreaks counts consecutive games at the same rank, so every other rank's
                // count is zeroed.
                for (int i = 0; i < medalStreaks.Length; i++)
                {
                    if (i != rank)
                    {
                        medalStreaks[i] = 0;
                    }
                }

                if (medalStreak > medalStreakRecord)
                {
                    medalStreakRecord = medalStreak;
                }
                
                if (medalStreaks[rank] > medalStreaksRecords[rank])
				{
					medalStreaksRecords[rank] = medalStreaks[rank];
				}

                // Rises when a game ranks exactly one above the previous game; ranks 0, 1, 2 give
                // 1, 2, 3, a return to 0 restarts at 1, and any other rank gives 0.
                if (rank-1 == previousRank)
                {
                    increasingRankStreak++;
                }
                else
                    if (rank == 0)
                {
                    increasingRankStreak = 1;
                }
                else
                {
                    increasingRankStreak = 0;
                }

                previousRank = rank;
                if (increasingRankStreak > increasingRankStreakRecord)
                {
                    increasingRankStreakRecord = increasingRankStreak;
                }

            }
            else
            {
                // A game below every threshold ends all medal streaks.
                medalStreak = 0;
                previousRank = -1;
                increasingRankStreak = 0;

                for (int i = 0; i < Ranks.NrOfRanks; i++)
                {
                    medalStreaks[i] = 0;
                }
            }
        }

		// Sits outside the mode check, so the diamond record updates in every mode.
		if (diamondsCollectedGame > diamondsCollectedRecord)
		{
			diamondsCollectedRecord = diamondsCollectedGame;
		}
	}

}
