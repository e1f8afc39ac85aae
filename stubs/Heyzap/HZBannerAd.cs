// Stand-in for the ads SDK: banner ads and their show options; showing and hiding log.
using UnityEngine;

namespace Heyzap
{
	public class HZBannerShowOptions
	{
		public string Position;
	}

	public class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		// Banners report nothing.
		public static void SetDisplayListener(AdDisplayListener listener)
		{
		}

		public static void ShowWithOptions(HZBannerShowOptions showOptions)
		{
			Debug.Log("[HZBannerAd] Show at " + showOptions.Position);
		}

		public static void Hide()
		{
			Debug.Log("[HZBannerAd] Hide");
		}
	}
}
