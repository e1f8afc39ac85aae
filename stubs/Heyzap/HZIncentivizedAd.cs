// Stand-in for the ads SDK: rewarded videos, always available; a shown one reports show, a completed result, then hide.
using UnityEngine;

namespace Heyzap
{
	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		private static AdDisplayListener _listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static void Fetch()
		{
			Debug.Log("[HZIncentivizedAd] Fetch");
		}

		public static bool IsAvailable()
		{
			return true;
		}

		public static void Show()
		{
			Debug.Log("[HZIncentivizedAd] Show");
			Report("show");
			Report("incentivized_result_complete");
			Report("hide");
		}

		// The listener is the one set when the report is made.
		private static void Report(string state)
		{
			HZAdReporter.Add(() =>
			{
				Debug.Log("[HZIncentivizedAd] " + state);
				if (_listener != null)
				{
					_listener(state, "default");
				}
			});
		}
	}
}
