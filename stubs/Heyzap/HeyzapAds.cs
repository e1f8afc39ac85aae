// Stand-in for the ads SDK: start-up and the mediation test suite.
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds
	{
		public static void Start(string publisher_id, int options)
		{
			Debug.Log("[HeyzapAds] Start " + publisher_id + " options " + options);
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("[HeyzapAds] ShowMediationTestSuite");
		}
	}
}
