/*
 * Tracks a timed free gift in one saved singleton: its state, the count of gifts claimed and when
 * the next is due. Load and Save round-trip the shared instance through SavedData as JSON with a
 * DateTime converter. GiftOpened counts a claim, schedules the next gift with a wait that grows
 * with the count and saves. Update moves to ShowGift once that time passes, and
 * ShouldTimeBeDisplayed limits how often the wait is shown.
 */
using System;
using JsonFx.Json;
using UnityEngine;

public enum FreeGiftStates
{
	Initial,
	Waiting,
	ShowGift
}

public class FreeGiftManager
{
	private static FreeGiftManager _instance;

	private const string _key = "FreeGift";

	public FreeGiftStates state;

	public int nrOfGiftsClaimed;

	public DateTime nextGiftTime;

	public bool currentGiftHasBeenOffered;

	/// <summary>
	/// Starts at a fixed past time, so the first check finds the wait long overdue for display.
	/// </summary>
	public DateTime lastTimeTheWaitTimeWasDisplayed = new DateTime(2001, 1, 1, 0, 0, 0, 0);

	public static FreeGiftManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FreeGiftManager();
			}
			return _instance;
		}
	}

	public FreeGiftManager()
	{
	}

	/// <summary>
	/// Replaces the static instance, not this object, so callers must read instance again; a
	/// missing save or any read error gives a fresh manager.
	/// </summary>
	public void Load()
	{
		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				JsonReaderSettings jsonReaderSettings = new JsonReaderSettings();
				jsonReaderSettings.AddTypeConverter(new DateTimeConverter());
				JsonReader jsonReader = new JsonReader(savedData.decryptedData, jsonReaderSettings);
				_instance = jsonReader.Deserialize<FreeGiftManager>();
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.Log(string.Empty + ex);
				_instance = new FreeGiftManager();
			}
		}
		else
		{
			_instance = new FreeGiftManager();
		}
	}

	public void Save()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		JsonWriterSettings jsonWriterSettings = new JsonWriterSettings();
		jsonWriterSettings.AddTypeConverter(new DateTimeConverter());
		JsonWriter jsonWriter = new JsonWriter(sb, jsonWriterSettings);
		// Writes the shared instance rather than this object, so Save after Load or Reset stores
		// the newest one.
		jsonWriter.Write(_instance);
		SavedData.Save(sb.ToString(), _key);
	}

	public void Reset()
	{
		_instance = new FreeGiftManager();
		Save();
	}

	public void ResetAppBadgeIcon()
	{
	}

	public void SetupNotifications()
	{
		if (!Settings.instance.giftRemindersOn)
		{
		}
	}

	public void AskForNotificationPermission()
	{
	}

	public void ClearNotifications()
	{
	}

	public double GetSecondsUntilNextGift()
	{
		double totalSeconds = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;
		if (totalSeconds < 0.0)
		{
			totalSeconds = 0.0;
		}
		return totalSeconds;
	}

	public string GetTimeUntilNextGift()
	{
		// Only hours, minutes and seconds are formatted, so whole days do not appear; 90 seconds
		// shows as 0:01:30.
		TimeSpan timeSpan = TimeSpan.FromSeconds(GetSecondsUntilNextGift());
		return string.Format("{0:D1}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
	}

	private void SetNextGiftTime()
	{
		nextGiftTime = UnbiasedTime.Instance.Now();
		// GiftOpened calls this after its increment, so the first opened gift waits 2 minutes, the
		// second 5, and the seventh and later 6 hours.
		switch (nrOfGiftsClaimed)
		{
		case 0:
		case 1:
			nextGiftTime = nextGiftTime.AddMinutes(2.0);
			break;
		case 2:
			nextGiftTime = nextGiftTime.AddMinutes(5.0);
			break;
		case 3:
			nextGiftTime = nextGiftTime.AddMinutes(30.0);
			break;
		case 4:
			nextGiftTime = nextGiftTime.AddHours(1.0);
			break;
		case 5:
			nextGiftTime = nextGiftTime.AddHours(2.0);
			break;
		case 6:
			nextGiftTime = nextGiftTime.AddHours(3.0);
			break;
		default:
			nextGiftTime = nextGiftTime.AddHours(6.0);
			break;
		}
	}

	public int GetGiftAmount()
	{
		if (nrOfGiftsClaimed == 0)
		{
			if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
			{
				return 100;
			}
			return 50;
		}
		if (nrOfGiftsClaimed == 1)
		{
			return 30;
		}
		// The rare rolls come before the balance check, so a balance of 250 or more can still
		// yield 250 or 100. With NMRandom.Int(3) returning 2, the high-balance amount is 15 + 2 *
		// 5 = 25.
		int roll = NMRandom.Int(1000);
		if (roll < 1)
		{
			return 250;
		}
		if (roll < 10)
		{
			return 100;
		}
		if (Stats.instance.diamondsBalance >= 250)
		{
			return 15 + NMRandom.Int(3) * 5;
		}
		if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
		{
			return 20 + NMRandom.Int(4) * 8;
		}
		return 20 + NMRandom.Int(4) * 5;
	}

	public void GiftOpened()
	{
		nrOfGiftsClaimed++;
		SetNextGiftTime();
		// Backdating by 15 minutes gives 900 seconds since display, above every threshold in
		// ShouldTimeBeDisplayed, so the new wait shows at the next check.
		lastTimeTheWaitTimeWasDisplayed = UnbiasedTime.Instance.Now().AddMinutes(-15.0);
		state = FreeGiftStates.Waiting;
		currentGiftHasBeenOffered = false;
		ResetAppBadgeIcon();
		Save();
	}

	public void TimeDisplayed()
	{
		lastTimeTheWaitTimeWasDisplayed = UnbiasedTime.Instance.Now();
		Save();
	}

	public bool ShouldTimeBeDisplayed()
	{
		if (state == FreeGiftStates.Initial)
		{
			return false;
		}
		double secondsUntilGift = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;
		if (secondsUntilGift <= 0.0)
		{
			return false;
		}
		double secondsSinceDisplayed = (UnbiasedTime.Instance.Now() - lastTimeTheWaitTimeWasDisplayed).TotalSeconds;
		// Longer waits show less often: beyond an hour every 5 minutes, beyond 10 minutes every 3,
		// otherwise every 30 seconds. With 1200 seconds left and 200 since last shown, it returns
		// true.
		if (secondsUntilGift > 3600.0)
		{
			return secondsSinceDisplayed >= 300.0;
		}
		if (secondsUntilGift > 600.0)
		{
			return secondsSinceDisplayed >= 180.0;
		}
		return secondsSinceDisplayed >= 30.0;
	}

	/// <summary>
	/// Initial and Waiting move on to ShowGift once nextGiftTime has passed (at once for Initial).
	/// The state change is not saved here.
	/// </summary>
	public void Update()
	{
		switch (state)
		{
		case FreeGiftStates.Initial:
		case FreeGiftStates.Waiting:
		{
			double totalSeconds = (nextGiftTime - UnbiasedTime.Instance.Now()).TotalSeconds;
			if (totalSeconds <= 0.0)
			{
				state = FreeGiftStates.ShowGift;
			}
			break;
		}
		}
	}
}
