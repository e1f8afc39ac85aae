// Stand-in for the cheat-resistant clock asset: the machine's clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	private static UnbiasedTime _instance;

	// Added to the machine's clock; only tests set it, to play on another day.
	public static TimeSpan offset;

	public static UnbiasedTime Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("UnbiasedTime").AddComponent<UnbiasedTime>();
			}
			return _instance;
		}
	}

	// Universal time, so waits measured with it are not moved by time zone or daylight saving changes.
	public DateTime Now()
	{
		return DateTime.UtcNow + offset;
	}

	public DateTime NowLocal()
	{
		return DateTime.Now + offset;
	}
}
