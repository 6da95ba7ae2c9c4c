/*
 * Tracks whether one purchasable item is unlocked and stores that state in PlayerPrefs under a key
 * built from itemIndex. Each enable reloads the state, and for globally locked items it subscribes
 * InitLockItem to the rewarded-video event so a watched ad refreshes the item. Disabling closes
 * the shared lock UI only for items that are still locked. The first InitLockItem call only marks
 * the item initialized; later calls register it with the RewardedVideoController and apply Lock or
 * Unlock. Unlock, also reached through Buy, raises the static OnLockItemUnlock event.
 */
using UnityEngine;

public class LockItem : MonoBehaviour {

    public delegate void LockItemUnlock();
    public static event LockItemUnlock OnLockItemUnlock;

    public TypeOfLock typeLock = TypeOfLock.Simple;

    public bool useGlobalLock = true;
    public bool lockOnStart = false;
    public bool available = false;

    public int levelLock = 0;

    public int itemIndex = 0;

    public GameObject localLockUI;
    
    public RewardedVideoController RVC;

    [HideInInspector]
    public bool isInitialized = false;

    public int price = 100;

    void Start()
    {
    }

    void OnEnable()
    {
        InitLockItem();
        if (useGlobalLock)
        {
            AdMob.OnRewardedVideoShown += InitLockItem;
        }
    }

    void OnDisable()
    {
        // Available items skip closing the lock UI.
        if (!available)
        {
            RVC.CloseLockUI(typeLock);
            RVC.ClearLockItem();
        }
        if (useGlobalLock)
        {
            AdMob.OnRewardedVideoShown -= InitLockItem;
        }
    }

    public void InitLockItem()
    {
        RVC = RewardedVideoController.Instance;
        // A stored 1 means unlocked; any other value, or a missing key, counts as locked.
        available = PlayerPrefs.GetInt("lockitem_" + itemIndex, 0) == 1 ? true : false;

        if (isInitialized)
        {
            if (useGlobalLock && !available)
            {
                // The flag passed is true when the item's levelLock is above the controller's
                // current level.
                RVC.SetLockItem(this, levelLock > RVC.currentLevel ? true : false);
            }

            // An item with lockOnStart that is already available is left as it is; items without
            // lockOnStart are unlocked on every call after the first.
            if (lockOnStart && !available)
            {
                Lock();
            }
            else if (!lockOnStart)
            {
                Unlock();
            }
        }
        else
        {
            isInitialized = true;
        }
    }

    void UpdateLockUI(bool flag)
    {
        if (useGlobalLock)
        {
            if (RVC != null)
            {
                RVC.UpdateLockUI(typeLock, flag, levelLock > RVC.currentLevel ? true : false);
            }
        }
        else if (localLockUI != null)
        {
            // The local lock UI is active exactly while the item is locked, that is, when flag is
            // false.
            localLockUI.SetActive(!flag);
        }
        else
        {
            Debug.LogWarning("Item's local LockUI not found!");
        }

    }

    public void ShowLockDialog()
    {
        if (RVC != null)
        {
            RVC.SetLockItem(this, levelLock > RVC.currentLevel ? true : false);
            switch (typeLock)  
            { 
                case TypeOfLock.Simple: 
                    {
                        RVC.ShowSimpleLockDialog();
                    }
                    break; 
                case TypeOfLock.Shop: 
                    {
                        RVC.ShowShopLockDialog();
                    }
                    break; 
            } 
        }
    }

    public void Unlock()
    {
        available = true;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
        UpdateLockUI(available);
        AdMob.OnRewardedVideoShown -= Unlock;
        if (OnLockItemUnlock != null)
        {
            OnLockItemUnlock.Invoke();
        }
    }

    public void Lock()
    {
        available = false;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 0);
        UpdateLockUI(available);
    }

    public virtual void Buy()
    {
        // Spends price only when the controller reports enough currency; otherwise nothing
        // changes.
        if (RVC.CanBuy(price))
        {
            RVC.AddCurrency(-price, -1);
            Unlock();
        }
    }
}
