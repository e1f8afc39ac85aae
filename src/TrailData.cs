using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// The catalogue of finger trails and the player's unlock state. The catalogue itself lives in
/// code; only unlock state and usage are saved and laid over it on Load, so prices changed in
/// code win over stored ones.
/// </summary>
public class TrailData
{
	private static TrailData _instance;

	public static TrailData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TrailData();
			}
			return _instance;
		}
	}

	private const string _key = "Trails";

	private const string _defaultTrailId = "Blue";
	private const string _randomTrailId = "Random";

	/// <summary>
	/// Every trail in the order the trail selector shows them: the default, the random choice,
	/// the ones bought with diamonds, and the one an achievement gives.
	/// </summary>
	public List<TrailInfo> trails = new List<TrailInfo>();

	public TrailData()
	{
		CreateTrails();
	}

	private void CreateTrails()
	{
		trails.Clear();

		AddTrail(_defaultTrailId, false, true, 0, null);
		AddTrail(_randomTrailId, false, true, 0, null);

		AddTrail("Red", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Green", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Yellow", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Purple", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Orange", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Pink", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("White", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Black", true, false, Defines.DIAMONDS_PER_CHARACTER, null);
		AddTrail("Rainbow", true, false, Defines.DIAMONDS_PER_CHARACTER * 2, null);
		AddTrail("Fire", true, false, Defines.DIAMONDS_PER_CHARACTER * 2, null);
		AddTrail("Stars", true, false, Defines.DIAMONDS_PER_CHARACTER * 3, null);

		// Not for sale: given by the achievement.
		AddTrail("Gold", false, false, 0, Achievements.MmmFingers2_7_day_streak.ToString());
	}

	private void AddTrail(string trailId, bool unlockable, bool unlocked, int price, string achievementId)
	{
		TrailInfo trailInfo = new TrailInfo();
		trailInfo.trailId = trailId;
		trailInfo.unlockable = unlockable;
		trailInfo.unlocked = unlocked;
		trailInfo.price = price;
		trailInfo.achievementId = achievementId;
		trails.Add(trailInfo);
	}

	/// <summary>
	/// Lays the saved unlock state and usage over the catalogue. Saved trails that are no longer in
	/// the catalogue are ignored; bad data leaves the defaults.
	/// </summary>
	public void Load()
	{
		CreateTrails();

		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				TrailInfo[] savedTrails = JsonReader.Deserialize<TrailInfo[]>(savedData.decryptedData);
				foreach (TrailInfo savedTrail in savedTrails)
				{
					TrailInfo trailInfo = GetTrailInfo(savedTrail.trailId);
					if (trailInfo != null)
					{
						trailInfo.unlocked = trailInfo.unlocked || savedTrail.unlocked;
						trailInfo.used = savedTrail.used;
						trailInfo.record = savedTrail.record;
					}
				}
			}
			catch (Exception e)
			{
				Debug.Log(string.Empty + e);
				CreateTrails();
			}
		}
	}

	public void Save()
	{
		SavedData.Save(trails, _key);
	}

	public void Reset()
	{
		CreateTrails();
		Save();
	}

	public void UnlockAllTrails()
	{
		foreach (TrailInfo trailInfo in trails)
		{
			trailInfo.unlocked = true;
		}
		Save();
	}

	/// <summary>
	/// "Random" is a choice, not a trail, so it is left out of the counts.
	/// </summary>
	public int GetTrailCount()
	{
		int count = 0;
		foreach (TrailInfo trailInfo in trails)
		{
			if (!trailInfo.trailId.Equals(_randomTrailId))
			{
				count++;
			}
		}
		return count;
	}

	public int CountUnlockedTrails()
	{
		int count = 0;
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlocked && !trailInfo.trailId.Equals(_randomTrailId))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Locked trails for sale that the diamond balance can pay for now.
	/// </summary>
	public int CountAffordableTrails()
	{
		int count = 0;
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlockable && !trailInfo.unlocked && trailInfo.price <= Stats.instance.diamondsBalance)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Locked trails for sale, whatever the balance.
	/// </summary>
	public int CountUnlockableTrails()
	{
		int count = 0;
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlockable && !trailInfo.unlocked)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 0 when no trail for sale is locked.
	/// </summary>
	public int FindLowestPriceForLockedTrail()
	{
		int lowestPrice = int.MaxValue;
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlockable && !trailInfo.unlocked && trailInfo.price < lowestPrice)
			{
				lowestPrice = trailInfo.price;
			}
		}
		return lowestPrice == int.MaxValue ? 0 : lowestPrice;
	}

	/// <summary>
	/// The selected trail, or the default when the setting is empty or names a trail that is not
	/// (or no longer) unlocked.
	/// </summary>
	public string GetActiveTrail()
	{
		TrailInfo trailInfo = GetTrailInfo(Settings.instance.activeTrail);
		if (trailInfo == null || !trailInfo.unlocked || trailInfo.trailId.Equals(_randomTrailId))
		{
			return _defaultTrailId;
		}
		return trailInfo.trailId;
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public TrailInfo GetTrailInfo(string trailId)
	{
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.trailId.Equals(trailId))
			{
				return trailInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// One of the unlocked trails; the default is always unlocked, so there is always one.
	/// </summary>
	public TrailInfo GetRandomUnlockedTrailInfo()
	{
		List<TrailInfo> unlockedTrails = new List<TrailInfo>();
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlocked && !trailInfo.trailId.Equals(_randomTrailId))
			{
				unlockedTrails.Add(trailInfo);
			}
		}
		return unlockedTrails[NMRandom.Int(unlockedTrails.Count)];
	}

	/// <summary>
	/// A random locked trail for sale at the lowest price, so the gift box that shows that price
	/// charges it. Null when none is left.
	/// </summary>
	public TrailInfo GetRandomPrizeTrail()
	{
		int lowestPrice = FindLowestPriceForLockedTrail();

		List<TrailInfo> prizeTrails = new List<TrailInfo>();
		foreach (TrailInfo trailInfo in trails)
		{
			if (trailInfo.unlockable && !trailInfo.unlocked && trailInfo.price == lowestPrice)
			{
				prizeTrails.Add(trailInfo);
			}
		}

		if (prizeTrails.Count == 0)
		{
			return null;
		}
		return prizeTrails[NMRandom.Int(prizeTrails.Count)];
	}

	/// <summary>
	/// The trail the achievement gives, or null when it gives none.
	/// </summary>
	public TrailInfo GetTrailInfoForAchievement(Achievements achievementId)
	{
		string id = achievementId.ToString();
		foreach (TrailInfo trailInfo in trails)
		{
			if (id.Equals(trailInfo.achievementId))
			{
				return trailInfo;
			}
		}
		return null;
	}
}
