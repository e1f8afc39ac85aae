// Stand-in for the ads SDK: interstitial ads, always available; a shown one reports show, then hide.
using UnityEngine;

namespace Heyzap
{
	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		private static AdDisplayListener _listener;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static bool IsAvailable()
		{
			return true;
		}

		public static void Show()
		{
			Debug.Log("[HZInterstitialAd] Show");
			Report("show");
			Report("hide");
		}

		// The listener is the one set when the report is made.
		private static void Report(string state)
		{
			HZAdReporter.Add(() =>
			{
				Debug.Log("[HZInterstitialAd] " + state);
				if (_listener != null)
				{
					_listener(state, "default");
				}
			});
		}
	}
}
