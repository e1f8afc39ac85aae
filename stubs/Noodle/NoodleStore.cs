// Stand-in for the in-app store plugin: a store that takes no payment, so a purchase fails unless a test set it paid.
using System;
using UnityEngine;

namespace Noodle
{
	public class NoodleStore
	{
		// Set only by tests, to let purchases succeed.
		public static bool testPurchasesSucceed;

		public static event Action OnStoreInitializationSucceeded;
		public static event Action OnStoreInitializationFailed;
		public static event Action<string> OnPurchaseSucceeded;
		public static event Action<string, string> OnPurchaseFailed;

		private static NoodleStore _instance;

		public static NoodleStore Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new NoodleStore();
					Debug.Log("[NoodleStore] initialized");
					if (OnStoreInitializationSucceeded != null)
					{
						OnStoreInitializationSucceeded();
					}
				}
				return _instance;
			}
		}

		public void BuyProduct(string productId)
		{
			Debug.Log("[NoodleStore] BuyProduct " + productId);

			if (testPurchasesSucceed)
			{
				if (OnPurchaseSucceeded != null)
				{
					OnPurchaseSucceeded(productId);
				}
			}
			else if (OnPurchaseFailed != null)
			{
				OnPurchaseFailed(productId, "not paid");
			}
		}
	}
}
