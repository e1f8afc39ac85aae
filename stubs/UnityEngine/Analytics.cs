// Stand-in for Unity Analytics: events are logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> parts = new List<string>();
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
				{
					parts.Add(pair.Key + "=" + pair.Value);
				}
			}
			Debug.Log("[Analytics] CustomEvent " + customEventName + " " + string.Join(", ", parts));
			// Always Ok, as nothing is sent; Unity's version can return error results.
			return AnalyticsResult.Ok;
		}
	}
}
