using UnityEngine;

public enum StoreBuyStates
{
	None,
	Buying,
	Cancel,
	Done,
	Error
}

public enum StoreLoadStates
{
	Done,
	Error
}

public enum StoreRestoreStates
{
	None,
	Restoring,
	Done,
	Error
}

/// <summary>
/// In-app purchases. The base class has no store: it buys nothing. The singleton is the
/// platform's subclass.
/// </summary>
public class StoreManager
{
	public delegate void StoreManagerEventHandler();

	public event StoreManagerEventHandler BuyStateChanged;
	public event StoreManagerEventHandler RestoreStateChanged;

	private static StoreManager _instance;

	protected bool _areInAppPurchaseAvailable;
	protected StoreBuyStates _storeBuyState;
	protected StoreRestoreStates _StoreRestoreState;

	public static StoreManager instance
	{
		get
		{
			if (_instance == null)
			{
#if UNITY_ANDROID
				_instance = new StoreManager_Android();
#else
				_instance = new StoreManager();
#endif
			}
			return _instance;
		}
	}

	public StoreBuyStates storeBuyState
	{
		get { return _storeBuyState; }
	}

	public StoreRestoreStates storeRestoreState
	{
		get { return _StoreRestoreState; }
	}

	/// <summary>
	/// The store loads no product list of its own, so it counts as loaded while purchases are
	/// available.
	/// </summary>
	public StoreLoadStates storeLoadState
	{
		get { return _areInAppPurchaseAvailable ? StoreLoadStates.Done : StoreLoadStates.Error; }
	}

	public bool AreInAppPurchasesAvailable()
	{
		return _areInAppPurchaseAvailable;
	}

	protected void SetBuyState(StoreBuyStates state)
	{
		_storeBuyState = state;
		if (BuyStateChanged != null)
		{
			BuyStateChanged();
		}
	}

	protected void SetRestoreState(StoreRestoreStates state)
	{
		_StoreRestoreState = state;
		if (RestoreStateChanged != null)
		{
			RestoreStateChanged();
		}
	}

	public virtual void Stop()
	{
		Debug.Log("[StoreManager] Stop");
	}

	public virtual bool CanMakePayments()
	{
		return false;
	}

	public virtual void BuyProduct(string productId)
	{
		Debug.Log("[StoreManager] no store to buy " + productId);
		SetBuyState(StoreBuyStates.Error);
	}

	/// <summary>
	/// The store replays no earlier purchases, so a restore can only confirm the purchase this
	/// device already holds.
	/// </summary>
	public virtual void RestorePurchases()
	{
		Debug.Log("[StoreManager] RestorePurchases");
		SetRestoreState(StoreRestoreStates.Restoring);

		if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
		{
			SetRestoreState(StoreRestoreStates.Done);
		}
		else
		{
			SetRestoreState(StoreRestoreStates.Error);
		}
	}
}
