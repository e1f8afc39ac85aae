#if UNITY_ANDROID
using UnityEngine;

public class StoreManager_Android : StoreManager
{
    public StoreManager_Android ()
    {
        _areInAppPurchaseAvailable = true;

        Noodle.NoodleStore.OnStoreInitializationSucceeded += Noodle_NoodleStore_OnStoreInitializationSucceeded;
        Noodle.NoodleStore.OnStoreInitializationFailed += Noodle_NoodleStore_OnStoreInitializationFailed;
        Noodle.NoodleStore.OnPurchaseSucceeded += Noodle_NoodleStore_OnPurchaseSucceeded;
        Noodle.NoodleStore.OnPurchaseFailed += Noodle_NoodleStore_OnPurchaseFailed;
    }

    public override void Stop()
    {
        Noodle.NoodleStore.OnStoreInitializationSucceeded -= Noodle_NoodleStore_OnStoreInitializationSucceeded;
        Noodle.NoodleStore.OnStoreInitializationFailed -= Noodle_NoodleStore_OnStoreInitializationFailed;
        Noodle.NoodleStore.OnPurchaseSucceeded -= Noodle_NoodleStore_OnPurchaseSucceeded;
        Noodle.NoodleStore.OnPurchaseFailed -= Noodle_NoodleStore_OnPurchaseFailed;
    }

    void Noodle_NoodleStore_OnPurchaseFailed (string productId, string reason)
    {
        Debug.Log("[StoreManagerAndroid] OnPurchaseFailed " + productId + " reason: " + reason);
        SetBuyState(StoreBuyStates.Error);
    }

    void Noodle_NoodleStore_OnPurchaseSucceeded(string productIdentifier)
    {
        Debug.Log("[StoreManagerAndroid] OnPurchaseSucceeded " + productIdentifier);

        switch (productIdentifier)
        {
            case Products.remove_ads:
                PlayerPrefs.SetInt("HasMadeRemoveAdsPurchase", 1);
            break;
        }
        

        Stats.instance.Save();

        if (_storeBuyState == StoreBuyStates.Buying)
        {
            SetBuyState(StoreBuyStates.Done);
        }

        if (_StoreRestoreState == StoreRestoreStates.Restoring)
        {
            SetRestoreState(StoreRestoreStates.Done);
        }
    }

    void Noodle_NoodleStore_OnStoreInitializationFailed ()
    {
        Debug.Log ("[StoreManagerAndroid] OnStoreInitializationFailed");
        _areInAppPurchaseAvailable = false;
    }

    void Noodle_NoodleStore_OnStoreInitializationSucceeded ()
    {
        Debug.Log("[StoreManagerAndroid] OnStoreInitializationSucceeded");
    }

    public override bool CanMakePayments()
    {
        return true;
    }
    
    public override void BuyProduct(string productId)
    {
        SetBuyState(StoreBuyStates.Buying);

        Noodle.NoodleStore.Instance.BuyProduct(productId);
    }

}
#endif
