/*
 * Keeps a local record of achievement progress, one entry per Achievements value, saved as JSON
 * under a single key and mirrored to a score service. Load restores saved entries into a list and
 * an id-keyed dictionary that change together. It then runs Init, which sets each achievement's
 * target value while keeping any progress already loaded, and saves. Check reads current game
 * statistics into each entry, recomputes its percentage, reports changes, shows an unlock message
 * while offline, and saves. CalcCompletion averages the stored percentages, and the remaining
 * methods look up entries, text keys and linked trail rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Identifies each achievement; the same value keys the lookup dictionary, selects the text key and
/// is passed to the report call.
/// </summary>
public enum Achievements
{
	MmmFingers2_5_games,
	MmmFingers2_Bronze_start,
	MmmFingers2_Bronze_100,
	MmmFingers2_Silver_start,
	MmmFingers2_Silver_100,
	MmmFingers2_Gold_start,
	MmmFingers2_Gold_100,
	MmmFingers2_Diamond_start,
	MmmFingers2_Diamond_100,
	MmmFingers2_Hundred_bites,
	MmmFingers2_Shiny_dozen,
	MmmFingers2_Gold_set,
	MmmFingers2_Triple_diamond,
	MmmFingers2_Straight,
	MmmFingers2_Pro,
	MmmFingers2_Master,
	MmmFingers2_100_diamonds,
	MmmFingers2_1000_diamonds,
	MmmFingers2_10000_diamonds,
	MmmFingers2_Trails,
	MmmFingers2_Easy_challenges,
	MmmFingers2_Hard_challenges,
	MmmFingers2_Speed_challenges,
	MmmFingers2_7_day_streak,
	MmmFingers2_Two_fifty_k
}


public class LocalAchievements
{
	private static LocalAchievements _instance;
	/// <summary>
	/// Ordered store of all entries: whatever was loaded, followed by any that Init adds. It is
	/// what Save writes and what CalcCompletion averages over. Every add also goes into
	/// _achievementsById and Reset clears both, so the two stay in step.
	/// </summary>
	private static List<LocalAchievement> _achievements = new List<LocalAchievement>();
	private static Dictionary<Achievements, LocalAchievement> _achievementsById = new Dictionary<Achievements, LocalAchievement>();
	/// <summary>
	/// One key serves the SavedData load and save and the PlayerPrefs entry deleted on Reset.
	/// </summary>
	private const string _keyAchievements = "Achievements";

	private LocalAchievements()
	{
	}

	/// <summary>
	/// Restores saved progress, or falls back to a fresh set when nothing is saved or reading
	/// fails, and always finishes with Init, which sets targets and saves. The constructor is
	/// private, so this object is only reachable through instance, which is what sets the _instance
	/// that Init and Reset call into.
	/// </summary>
	public void Load()
	{
		SavedData savedData = SavedData.Load(_keyAchievements);

		if (savedData != null)
		{
			try
			{
				LocalAchievement[] newAchievements = JsonFx.Json.JsonReader.Deserialize<LocalAchievement[]>(savedData.decryptedData);

				foreach (LocalAchievement newAchievementInfo in newAchievements)
				{
					_achievements.Add(newAchievementInfo);
					// A duplicate id in the saved data makes Dictionary.Add throw. That, like any
					// error while deserializing, lands in the catch, whose Reset clears both
					// collections so no partly loaded array survives.
					_achievementsById.Add(newAchievementInfo.achievementId, newAchievementInfo);
				}
			}
			catch (Exception e)
			{
				Debug.Log(string.Empty + e);

				// Rebuilds defaults here. Init then runs again at the end of Load, which changes
				// nothing further because AddAchievement updates existing entries instead of
				// adding new ones.
				Reset();
			}
		}
		else
		{
			Reset();
		}

		Init();
	}

	/// <summary>
	/// Registers an achievement or updates the one already present. Loaded entries keep their
	/// current value and reported percentage, while their target always comes from Init. Loaded
	/// entries whose id Init never registers stay in the list untouched.
	/// </summary>
	private void AddAchievement(Achievements achievementId, int valueNeeded)
	{
		LocalAchievement achievement = null;

		if(_achievementsById.ContainsKey(achievementId))
		{
			achievement = _achievementsById[achievementId];
		}
		else
		{
			achievement = new LocalAchievement();

			_achievements.Add(achievement);
			_achievementsById.Add(achievementId, achievement);
		}

		achievement.achievementId = achievementId;
		achievement.valueNeeded = valueNeeded;
	}

	/// <summary>
	/// Sets each achievement's target in turn. The trail and challenge targets come from the
	/// current counts in TrailData and ChallengesData, so they follow that data rather than being
	/// fixed.
	/// </summary>
	private void Init()
	{
		//5 Games
		AddAchievement(Achievements.MmmFingers2_5_games, 5);

		//Bronze Medal Starter
		AddAchievement(Achievements.MmmFingers2_Bronze_start, Medal.rankStatesValues[Rank_States.Once]);

		//100 Bronze Medals
		AddAchievement(Achievements.MmmFingers2_Bronze_100, Medal.rankStatesValues[Rank_States.Cleared]);

		//Silver Medal Starter
		AddAchievement(Achievements.MmmFingers2_Silver_start, Medal.rankStatesValues[Rank_States.Once]);

		//100 Silver Medals
		AddAchievement(Achievements.MmmFingers2_Silver_100, Medal.rankStatesValues[Rank_States.Cleared]);

		//Gold Medal Starter
		AddAchievement(Achievements.MmmFingers2_Gold_start, Medal.rankStatesValues[Rank_States.Once]);

		//100 Gold Medals
		AddAchievement(Achievements.MmmFingers2_Gold_100, Medal.rankStatesValues[Rank_States.Cleared]);

		//Diamond Medal Starter
		AddAchievement(Achievements.MmmFingers2_Diamond_start, Medal.rankStatesValues[Rank_States.Once]);

		//100 Diamond Medals
		AddAchievement(Achievements.MmmFingers2_Diamond_100, Medal.rankStatesValues[Rank_States.Cleared]);

		//Hundred Bites
		AddAchievement(Achievements.MmmFingers2_Hundred_bites, 100);

		//Shiny Dozen
		AddAchievement(Achievements.MmmFingers2_Shiny_dozen, 12);

		//Gold Sets
		AddAchievement(Achievements.MmmFingers2_Gold_set, 2);

		//3 Dimond Medals
		AddAchievement(Achievements.MmmFingers2_Triple_diamond, 3);

		//Straight Rank
		AddAchievement(Achievements.MmmFingers2_Straight, 4);

		//Pro
		AddAchievement(Achievements.MmmFingers2_Pro, 1500);

		//Master
		AddAchievement(Achievements.MmmFingers2_Master, 2000);


		//100 Diamonds
		AddAchievement(Achievements.MmmFingers2_100_diamonds, 100);

		//1000 Diamonds
		AddAchievement(Achievements.MmmFingers2_1000_diamonds, 1000);

		//10000 Diamonds
		AddAchievement(Achievements.MmmFingers2_10000_diamonds, 10000);

		//Trails
		AddAchievement(Achievements.MmmFingers2_Trails, TrailData.instance.GetTrailCount());

		//Challenges
		AddAchievement(Achievements.MmmFingers2_Easy_challenges, ChallengesData.instance.GetChallengeSetCount("EASY"));
		AddAchievement(Achievements.MmmFingers2_Hard_challenges, ChallengesData.instance.GetChallengeSetCount("HARD"));
		AddAchievement(Achievements.MmmFingers2_Speed_challenges, ChallengesData.instance.GetChallengeSetCount("SPEED"));

		//7 Day Streak
		AddAchievement(Achievements.MmmFingers2_7_day_streak, 7);

		//Two Fifty K
		AddAchievement(Achievements.MmmFingers2_Two_fifty_k, 250000);

		// Persists the set right away, so even a fresh default set is stored before any Check
		// runs.
		_instance.Save();
	}

	public void Save()
	{
		SavedData.Save(_achievements, _keyAchievements);
	}

	/// <summary>
	/// Wipes all progress: both collections and the PlayerPrefs entry are cleared, then Init
	/// rebuilds every entry with default values and saves it under the same key.
	/// </summary>
	public void Reset()
	{
		_achievements.Clear();
		_achievementsById.Clear();

		PlayerPrefs.DeleteKey(_keyAchievements);

		_instance.Init();
	}

	/// <summary>
	/// Ids that were never registered are ignored. The new value is stored even when it is lower
	/// than before, so a drop in the statistic lowers the percentage and is reported like any other
	/// change.
	/// </summary>
	private void UpdateAchievement(Achievements achievementId, int newValue, bool forceReport)
	{
		if(_achievementsById.ContainsKey(achievementId))
		{
			LocalAchievement achievement = _achievementsById[achievementId];

			float oldPercentage = achievement.percentageReported;

			achievement.valueCurrent = newValue;
			achievement.percentageReported = achievement.CalcPercentage();

			// Reports only when the percentage moved, or when forceReport asks to resend one
			// already at 100. Example: going from 80 to 100 reports; staying at 100 reports only
			// if forceReport is true.
			if( (oldPercentage != achievement.percentageReported) || (forceReport && achievement.percentageReported >= 100f) )
			{
				// The unlock message appears only when crossing into completion, never on a forced
				// resend of an achievement already at 100, and only while
				// ScoresAndAchievementsManager says it is not connected.
				if(oldPercentage < 100f && achievement.percentageReported >= 100f)
				{
					if(!(ScoresAndAchievementsManager.instance.connected))
					{
						MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"), GetAchievementText(achievementId), "Achievement", 1f, 3f);
					}
				}

				ScoresAndAchievementsManager.instance.ReportAchievement(achievementId, achievement.percentageReported);
			}
		}
	}

	/// <summary>
	/// Feeds each achievement its source statistic, and several share one: each medal rank's count
	/// drives both its starter and its hundred entry, the score record drives Pro and Master, and
	/// the diamond total drives all three diamond tiers. Saves once after every update.
	/// </summary>
	public void Check(bool forceReport = false)
	{
		UpdateAchievement(Achievements.MmmFingers2_5_games, 				Stats.instance.gamesPlayed, 				forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Bronze_start, 			Stats.instance.medalsCollected[Ranks.Bronze],	 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Bronze_100, 				Stats.instance.medalsCollected[Ranks.Bronze], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Silver_start, 			Stats.instance.medalsCollected[Ranks.Silver], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Silver_100, 				Stats.instance.medalsCollected[Ranks.Silver], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Gold_start, 				Stats.instance.medalsCollected[Ranks.Gold], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Gold_100, 				Stats.instance.medalsCollected[Ranks.Gold], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Diamond_start, 			Stats.instance.medalsCollected[Ranks.Diamond], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Diamond_100, 			Stats.instance.medalsCollected[Ranks.Diamond], 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Hundred_bites, 			Stats.instance.gameOverBitten, 				forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Shiny_dozen, 			Stats.instance.medalStreakRecord, 			forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Gold_set, 				Stats.instance.medalStreaksRecords[Ranks.Gold], 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Triple_diamond, 			Stats.instance.medalStreaksRecords[Ranks.Diamond], 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Straight, 				Stats.instance.increasingRankStreakRecord, 	forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Pro, 					Stats.instance.scoreRecord, 				forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Master, 					Stats.instance.scoreRecord, 				forceReport);
		UpdateAchievement(Achievements.MmmFingers2_100_diamonds, 			Stats.instance.diamondsCollectedTotal, 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_1000_diamonds, 			Stats.instance.diamondsCollectedTotal, 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_10000_diamonds, 			Stats.instance.diamondsCollectedTotal, 		forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Trails, 					TrailData.instance.CountUnlockedTrails(), 	forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Easy_challenges, 		ChallengesData.instance.GetChallengesClearedCount("EASY"), 	forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Hard_challenges, 		ChallengesData.instance.GetChallengesClearedCount("HARD"), 	forceReport);
		UpdateAchievement(Achievements.MmmFingers2_7_day_streak, 			DailyChallangeMananger.instance.dailyChallengesStreakRecord, 				forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Speed_challenges, 		ChallengesData.instance.GetChallengesClearedCount("SPEED"), 	forceReport);
		UpdateAchievement(Achievements.MmmFingers2_Two_fifty_k, 			Stats.instance.scoreTotal, 													forceReport);

		_instance.Save();
	}
	
	/// <summary>
	/// Sums the reported percentages against the full entry count. Example: 25 entries summing 2499
	/// give 2499/2500 = 0.9996, scaled to 99.96, which is returned as 99.9.
	/// </summary>
	public float CalcCompletion()
	{
		float totalPossible = _achievements.Count * 100.0f;
		float totalCleared = 0f;

		foreach(LocalAchievement achievementInfo in _achievements)
		{
			totalCleared += achievementInfo.percentageReported;
		}

		float totalPercentage = Mathf.Clamp01(totalCleared / totalPossible) * 100f;

		// Holds totals just below 100 at 99.9, so 100 is returned only when the sum reaches the
		// full amount.
		if(totalPercentage > 99.9f && totalPercentage < 100f)
		{
			return 99.9f;
		}	

		return Mathf.Clamp(totalPercentage, 0f, 100f);
	}

	/// <summary>
	/// Uses the dictionary indexer, so an id that was never registered throws KeyNotFoundException
	/// rather than returning null.
	/// </summary>
	public LocalAchievement GetAchievement(Achievements achievementId)
	{
		return _achievementsById[achievementId];
	}

	/// <summary>
	/// Maps each id to its TextManager key; an id without a case logs a warning and yields an empty
	/// string.
	/// </summary>
	public string GetAchievementText(Achievements achievementId)
	{
		switch(achievementId)
		{
			case Achievements.MmmFingers2_5_games: return TextManager.GetInstance().GetText("ACHIEVEMENT_5_GAMES");
			case Achievements.MmmFingers2_Bronze_start: return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_START");
			case Achievements.MmmFingers2_Silver_start: return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_START");
			case Achievements.MmmFingers2_Gold_start: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_START");
			case Achievements.MmmFingers2_Diamond_start: return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_START");
			case Achievements.MmmFingers2_Bronze_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_BRONZE_100");
			case Achievements.MmmFingers2_Silver_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_SILVER_100");
			case Achievements.MmmFingers2_Gold_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_100");
			case Achievements.MmmFingers2_Diamond_100: return TextManager.GetInstance().GetText("ACHIEVEMENT_DIAMOND_100");
			case Achievements.MmmFingers2_Hundred_bites: return TextManager.GetInstance().GetText("ACHIEVEMENT_HUNDRED_BITES");
			case Achievements.MmmFingers2_Shiny_dozen: return TextManager.GetInstance().GetText("ACHIEVEMENT_SHINY_DOZEN");
			case Achievements.MmmFingers2_Gold_set: return TextManager.GetInstance().GetText("ACHIEVEMENT_GOLD_SET");
			case Achievements.MmmFingers2_Triple_diamond: return TextManager.GetInstance().GetText("ACHIEVEMENT_TRIPLE_DIAMOND");
			case Achievements.MmmFingers2_Straight: return TextManager.GetInstance().GetText("ACHIEVEMENT_STRAIGHT");
			case Achievements.MmmFingers2_Pro: return TextManager.GetInstance().GetText("ACHIEVEMENT_PRO");
			case Achievements.MmmFingers2_Master: return TextManager.GetInstance().GetText("ACHIEVEMENT_MASTER");
			case Achievements.MmmFingers2_100_diamonds: return TextManager.GetInstance().GetText("ACHIEVEMENT_100_DIAMONDS");
			case Achievements.MmmFingers2_1000_diamonds: return TextManager.GetInstance().GetText("ACHIEVEMENT_1000_DIAMONDS");
			case Achievements.MmmFingers2_10000_diamonds: return TextManager.GetInstance().GetText("ACHIEVEMENT_10000_DIAMONDS");
			case Achievements.MmmFingers2_Trails: return TextManager.GetInstance().GetText("ACHIEVEMENT_TRAILS");
			case Achievements.MmmFingers2_Easy_challenges: return TextManager.GetInstance().GetText("ACHIEVEMENT_EASY_CHALLENGES");
			case Achievements.MmmFingers2_Hard_challenges: return TextManager.GetInstance().GetText("ACHIEVEMENT_HARD_CHALLENGES");
			case Achievements.MmmFingers2_Speed_challenges: return TextManager.GetInstance().GetText("ACHIEVEMENT_SPEED_CHALLENGES");
			case Achievements.MmmFingers2_7_day_streak: return TextManager.GetInstance().GetText("ACHIEVEMENT_7_DAY_STREAK");
			case Achievements.MmmFingers2_Two_fifty_k: return TextManager.GetInstance().GetText("ACHIEVEMENT_TWO_FIFTY_K");
			default: Debug.Log("WARNING: Unknown achievement: " + achievementId); return string.Empty;
		}
	}

	/// <summary>
	/// When the achievement is cleared and TrailData links a still-locked trail to it, shows an
	/// unlock dialog for that trail using the text from textManangerKey. The dialog is added to the
	/// stage GUI and removes itself from its container when closed.
	/// </summary>
	public void CheckForFreeGiftForAchievement(Achievements achievementId, string textManangerKey)
	{
		LocalAchievement achievement = LocalAchievements.instance.GetAchievement( achievementId );
		
		if (achievement != null && achievement.IsCleared())
		{
			TrailInfo trailInfo = TrailData.instance.GetTrailInfoForAchievement( achievement.achievementId);
			if (trailInfo != null && !trailInfo.unlocked)
			{
				DialogUnlock dialogUnlockTrail = new DialogUnlock(DialogUnlockModes.Trail, trailInfo, TextManager.GetInstance().GetText(textManangerKey));
				dialogUnlockTrail.Show (DialogAnimations.SlideDown);
		
				MmmFingers2Main.stageGui.AddChild (dialogUnlockTrail);

				dialogUnlockTrail.DialogClosed += delegate(Dialog d) {
					d.RemoveFromContainer();
				};
			}
		}
	}
			
	/// <summary>
	/// Created lazily on first access. The collections are static, so they are shared no matter
	/// which instance reads them.
	/// </summary>
	public static LocalAchievements instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new LocalAchievements();
			}

			return _instance;
		}
	}
}
