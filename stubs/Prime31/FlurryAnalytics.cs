// Stand-in for the analytics plugin: starting a session logs.
using UnityEngine;

namespace Prime31
{
	public class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool flag)
		{
			Debug.Log("[FlurryAnalytics] startSession " + apiKey + " " + flag);
		}
	}
}
