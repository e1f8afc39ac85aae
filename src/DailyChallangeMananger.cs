using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Keeps one DailyChallengeData per played date and the streak of days in a row on which the daily
/// challenge was played. Dates are local dates from the unbiased clock.
/// </summary>
public class DailyChallangeMananger
{
	private static DailyChallangeMananger _instance;

	public static DailyChallangeMananger instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DailyChallangeMananger();
			}
			return _instance;
		}
	}

	private const string _key = "DailyChallenges";

	public List<DailyChallengeData> dailyChallenges = new List<DailyChallengeData>();

	/// <summary>
	/// Days in a row, today included once it is played. The daily dialog adds a day on the first
	/// play of a day whose yesterday was played; a new day whose yesterday was not played starts
	/// again at one.
	/// </summary>
	public int dailyChallengesStreak;
	public int dailyChallengesStreakRecord;

	/// <summary>
	/// Replaces the singleton with the saved copy; missing or unreadable data starts empty.
	/// </summary>
	public void Load()
	{
		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				JsonReaderSettings settings = new JsonReaderSettings();
				settings.AddTypeConverter(new DailyChallengeDataConverter());
				JsonReader reader = new JsonReader(savedData.decryptedData, settings);
				_instance = reader.Deserialize<DailyChallangeMananger>();
			}
			catch (Exception e)
			{
				Debug.Log(string.Empty + e);
				_instance = new DailyChallangeMananger();
			}
		}
		else
		{
			_instance = new DailyChallangeMananger();
		}
	}

	public void Save()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.AddTypeConverter(new DailyChallengeDataConverter());
		JsonWriter writer = new JsonWriter(sb, settings);
		writer.Write(_instance);
		SavedData.Save(sb.ToString(), _key);
	}

	public void Reset()
	{
		_instance = new DailyChallangeMananger();
		Save();
	}

	/// <summary>
	/// Today's entry, made on the first call of the day. Its date is today at midnight, so its
	/// seed (DailyChallengeData.GetSeed) is the same for every player and every attempt that day.
	/// </summary>
	public DailyChallengeData GetTodaysChallengeData()
	{
		DateTime today = UnbiasedTime.Instance.NowLocal().Date;

		DailyChallengeData data = GetChallengeDataForDate(today);
		if (data == null)
		{
			DailyChallengeData yesterdaysData = GetChallengeDataForDate(today.AddDays(-1));
			if (yesterdaysData == null || yesterdaysData.attempts == 0)
			{
				dailyChallengesStreak = 1;
			}

			data = new DailyChallengeData();
			data.date = today;
			dailyChallenges.Add(data);
			Save();
		}
		return data;
	}

	/// <summary>
	/// Null when there is no entry for that day.
	/// </summary>
	public DailyChallengeData GetChallengeDataForDate(DateTime date)
	{
		foreach (DailyChallengeData data in dailyChallenges)
		{
			if (data.date.Date == date.Date)
			{
				return data;
			}
		}
		return null;
	}

	public bool IsTodaysChallenge(DailyChallengeData data)
	{
		return data != null && data.date.Date == UnbiasedTime.Instance.NowLocal().Date;
	}

	/// <summary>
	/// False once the date has changed (or the entry was dropped by a reset): the caller then
	/// fetches today's challenge.
	/// </summary>
	public bool IsChallengeStillValid(DailyChallengeData data)
	{
		return data != null && data == GetChallengeDataForDate(UnbiasedTime.Instance.NowLocal());
	}
}
