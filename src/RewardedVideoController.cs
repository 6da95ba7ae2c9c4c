/*
 * Runs the shop and reward side of the game: the currency balance kept in PlayerPrefs, lockable
 * items grouped into lists, and the rewards for free grants and rewarded videos. Awake sets up the
 * singleton, hooks dialog closing and sounds to the AdMob video events, gives each list item a
 * multiplier, an index and, optionally, a price, and then loads the currency. While a lock or
 * reward dialog is open, the current lock item or time-based item also subscribes to the
 * video-shown event, and clearing it unsubscribes. Buying or watching unlocks the whole list that
 * holds the current item, and the video reward grows with each available shop item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardedVideoController : MonoBehaviour {
    public delegate void RVLoadedEvent();
    /// <summary>
    /// Raised from Start, after Awake has finished all setup, so listeners see initialized prices
    /// and currency.
    /// </summary>
    public static event RVLoadedEvent OnRewardedVideoControllerLoad;

    public static RewardedVideoController Instance;

    [Header("Clear All Player Prefs")]
    public bool clearPrefsOnStart;
    public bool debug;

    [Header("LockItem Settings")]
    public bool noLockItems;
    public LockItem currentLockItem;

    [Header("Shop Settings")]
    public bool autogenerateShopPrices;
    public bool useCustomCurrency;
    public int currency;
    public bool dontUseMultipliers;

    public List<ListOfList> lockItems = new List<ListOfList>();

    /// <summary>
    /// Indexed by an item's position in its list. Fewer list items than entries makes InitLockItems
    /// start numbering at 2 instead of 1.
    /// </summary>
    public float[] itemsRewardMultiplier = new float[] { 1, 1.25f, 1.25f, 2, 3, 4, 5 };
    public int videoRewardAmount = 2000;
    public int freeRewardAmount = 500;
    public UILabel multiplierLabel;

    public UILabel currencyLabel;
    public UILabel currentLockItemPriceLabel;
    public UILabel currentLockItemLevelLabel;
    public UILabel buyPriceLabel;

    [Header("Simple Lock UI")]
    public GameObject simpleLockUI;
    public GameObject simpleLockDialogUI;

    [Header("Shop Lock UI")]
    public GameObject shopLockUI;
    public GameObject shopLockDialogUI;

    [Header("Level Lock UI")]
    public GameObject levelLockUI;

    [Header("Reward Settings")]
    public GameObject rewardDialogUI;
    public UILabel rewardAmountLabel;
    TimeBasedItem currentTimeBasedItem;

    [Header("Audio Settings")]
    public AudioClip successSound;
    public AudioClip denySound;
    public AudioSource aSource;

    private List<LockItem> shopItems = new List<LockItem>();

    /// <summary>
    /// The video reward as set in the inspector. Prices and bonuses are computed from this base,
    /// because videoRewardAmount itself grows.
    /// </summary>
    private int startVideoRewardAmount;
    private TypeOfReward currentRewardType;
    private int startCurrency;

    [HideInInspector]
    public int currentLevel;

    public void FreeReward() {
        AddCurrency(freeRewardAmount);
    }

    public void VideoReward() {
        AddCurrency(videoRewardAmount);
    }

    void OnDisable() {
        AdMob.OnRewardedVideoShown -= PlaySuccess;
        AdMob.OnRewardedVideoShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown -= CloseShopLockDialog;
        AdMob.OnRewardedVideoNotShown -= PlayDeny;
        AdMob.OnRewardedVideoNotShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown -= CloseShopLockDialog;

    }

    void Awake() {
        Instance = this;

        AdMob.OnRewardedVideoShown += PlaySuccess;
        AdMob.OnRewardedVideoShown += CloseRewardDialog;
        AdMob.OnRewardedVideoShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown += CloseShopLockDialog;
        AdMob.OnRewardedVideoNotShown += PlayDeny;
        AdMob.OnRewardedVideoNotShown += CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown += CloseShopLockDialog;

        startVideoRewardAmount = videoRewardAmount;
        // Overrides any inspector value with a quarter of the video reward, for example 2000 gives
        // 500.
        freeRewardAmount = videoRewardAmount / 4;

        UpdateRewardLabel();

        CheckForVideoAds();

        InitAudioSource();

        InitListItems();

        InitLockItems();

        // Kept before the saved balance overwrites currency, so it can seed a first-run balance.
        startCurrency = currency;

        currency = PlayerPrefs.GetInt("shopcurrency", 0);

        // AddCurrency saves, so the debug grant creates the "shopcurrency" key, and the custom
        // starting balance below is then skipped.
        if (debug && currency == 0) {
            AddCurrency(100000);
        }

        if (useCustomCurrency && !PlayerPrefs.HasKey("shopcurrency")) {
            AddCurrency(startCurrency);
        }

        UpdateCurrencyUI();

        if (dontUseMultipliers && multiplierLabel) {
            multiplierLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    void Start() {
        if (OnRewardedVideoControllerLoad != null) {
            OnRewardedVideoControllerLoad();
        }
    }

    void CheckForVideoAds() {
        if (AdMob.Instance != null) {
            if (!AdMob.Instance.useRewardBasedVideo) {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The multiplier goes by position in the list, so the second item in any list gets 1.25. Items
    /// past the array length keep their old multiplier and only log an error.
    /// </summary>
    void InitListItems() {
        for (int i = 0; i < lockItems.Count; i++) {
            int c = 0;
            foreach (ListItem item in lockItems[i].listItems) {
                item.useMultiplier = !dontUseMultipliers;
                if (c < itemsRewardMultiplier.Length) {
                    item.multiplier = itemsRewardMultiplier[c];
                    c++;
                }
                else {
                    Debug.LogError("LockItems array length more than ItemsRewardMultiplier array length!! LockItems array #" + i);
                }
            }
        }
    }

    void InitLockItems() {
        if (!noLockItems) {
            if (lockItems.Count == 0) {
                Debug.LogError("Lock items array is empty!");
            }
            else {
                for (int i = 0; i < lockItems.Count; i++) {
                    // c counts shop items and feeds the price formula; cc counts all items and
                    // forms the index.
                    int c = 1;
                    int cc = 1;
                    if (lockItems[i].listItems.Count < itemsRewardMultiplier.Length) {
                        c++;
                        cc++;
                    }
                    foreach (ListItem item in lockItems[i].listItems) {
                        LockItem li = item.lockItem;
                        // The index is list number times 10 plus position. For example, a short
                        // list 0 gives items 2, 3 and 4, and list 1 gives 12, 13 and 14.
                        li.itemIndex = i * 10 + cc;
                        li.InitLockItem();
                        if (li.typeLock == TypeOfLock.Shop) {
                            if (autogenerateShopPrices) {
                                float tmp = 1;
                                if (item.useMultiplier) {
                                    tmp = item.multiplier;
                                }
                                // The halving is integer division done before the float multiply.
                                // With a base of 2000 and a free reward of 500, a short list's
                                // first shop item (c=2, multiplier 1) costs 500 + 2000 = 2500, and
                                // a second one (c=3, multiplier 1.25) costs 1000 + 3750 = 4750.
                                item.price = li.price = freeRewardAmount * (c - 1) + (int)((startVideoRewardAmount / 2) * (c * tmp));
                            }
                            shopItems.Add(li);
                            c++;
                        }
                        cc++;
                    }
                }
            }
            CheckForVideoRewardIncrease();
        }
    }

    void InitAudioSource() {
        aSource.spatialBlend = 0;
    }

    public void SetLockItem(LockItem item, bool closeByLevel) {
        // While the held item uses a global lock, this call releases it and does not take the new
        // item.
        if (currentLockItem != null && currentLockItem.useGlobalLock) {
            ClearLockItem();
        }
        else {
            currentLockItem = item;

            if (!closeByLevel) {
                if (currentLockItem.typeLock == TypeOfLock.Simple) {
                    // Simple items unlock through the video-shown event itself. ClearLockItem
                    // removes this handler again.
                    AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
                }
                else if (currentLockItem.typeLock == TypeOfLock.Shop) {
                    currentLockItemPriceLabel.text = currentLockItem.price.ToString();
                    buyPriceLabel.text = "-" + currentLockItem.price.ToString();
                }
                // Only indexes 2 to 7 pass. Because indexes are list*10+position, only items of
                // the first list show a multiplier.
                if (!dontUseMultipliers && item.itemIndex != 1 && multiplierLabel && item.itemIndex - 1 > 0 && item.itemIndex - 1 < itemsRewardMultiplier.Length) {
                    multiplierLabel.text = itemsRewardMultiplier[item.itemIndex - 1].ToString();
                    multiplierLabel.transform.parent.gameObject.SetActive(true);
                }
            }
            else {
                currentLockItemLevelLabel.text = currentLockItem.levelLock.ToString();
            }
        }
    }

    public void ClearLockItem() {
        if (currentLockItem != null) {
            AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
            currentLockItem = null;
        }
    }

    public void SetTimeBasedItem(TimeBasedItem item) {
        currentTimeBasedItem = item;
        AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
    }

    void ClearTimeBasedItem() {
        if (currentTimeBasedItem != null) {
            AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
            currentTimeBasedItem = null;
        }
    }

    public void ShowVideoBanner() {
        if (AdMob.Instance) {
            AdMob.Instance.ShowVideoBanner();
        }
        else {
            Debug.Log("Video Show");
        }
    }

    void CheckForVideoRewardIncrease() {
        int result = 0;

        // The bonus is rounded down to a multiple of 100, or of 10 when the base is under 100. For
        // example, a base of 2000 adds 500 per available shop item, so three give 3500, while a
        // base of 90 adds 20 each.
        int tmp = 100;
        if (startVideoRewardAmount < tmp) {
            tmp /= 10;
        }

        foreach (LockItem li in shopItems) {
            if (li.available) {
                result += ((startVideoRewardAmount / 4) / tmp) * tmp;
            }
        }
        videoRewardAmount = startVideoRewardAmount + result;
        UpdateRewardLabel();
    }

    /// <summary>
    /// -1 marks "show the current video reward" rather than a given amount.
    /// </summary>
    void UpdateRewardLabel(int value = -1) {
        if (value == -1) {
            rewardAmountLabel.text = "+" + videoRewardAmount;
        }
        else {
            rewardAmountLabel.text = "+" + value;
        }
    }

    /// <summary>
    /// flag true hides the lock overlay, flag false shows it. closeByLevel picks the level overlay
    /// over the type overlay.
    /// </summary>
    public void UpdateLockUI(TypeOfLock typeLock, bool flag, bool closeByLevel) {
        if (!closeByLevel) {
            if (typeLock == TypeOfLock.Simple) {
                simpleLockUI.SetActive(!flag);
            }
            else if (typeLock == TypeOfLock.Shop) {
                shopLockUI.SetActive(!flag);
            }
        }
        else {
            levelLockUI.SetActive(!flag);
        }
    }

    public void CloseLockUI(TypeOfLock typeLock) {
        if (typeLock == TypeOfLock.Simple) {
            simpleLockUI.SetActive(false);
        }
        else if (typeLock == TypeOfLock.Shop) {
            shopLockUI.SetActive(false);
        }
        // The level overlay is hidden whatever the lock type.
        levelLockUI.SetActive(false);

        if (multiplierLabel) {
            multiplierLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    public void ShowSimpleLockDialog() {
        simpleLockDialogUI.SetActive(true);
    }

    /// <summary>
    /// Also runs on every video shown or not shown. It releases a non-global item, which removes
    /// its Unlock handler. Removing a handler while the event is being raised does not drop it from
    /// that raise, because a delegate's invocation list cannot change once created.
    /// </summary>
    public void CloseSimpleLockDialog() {
        simpleLockDialogUI.SetActive(false);
        if (currentLockItem != null && !currentLockItem.useGlobalLock) {
            ClearLockItem();

        }
    }

    public void SimpleLockDialogYes() {
        UnlockAllItemsByType();
        // Removes any time-based item handler so this video does not also fire its reward.
        ClearTimeBasedItem();
        ShowVideoBanner();
    }

    public void ShowShopLockDialog() {
        shopLockDialogUI.SetActive(true);
    }

    public void CloseShopLockDialog() {
        shopLockDialogUI.SetActive(false);
    }

    public void ShopLockDialogYes() {
        // CanBuy also reads currentLockItem, so a lock item must be set before this runs.
        if (CanBuy(currentLockItem.price)) {
            CloseShopLockDialog();
            currentLockItem.Buy();
            UpdateCurrencyUI();
            PlaySound(successSound);

            UnlockAllItemsByType();
            // The video reward is recounted from the shop items' available flags, once the
            // purchase has unlocked the rest of its list.
            CheckForVideoRewardIncrease();
        }
        else {
            PlaySound(denySound);
        }
    }

    /// <summary>
    /// The stored type decides what RewardDialogYes does.
    /// </summary>
    public void ShowRewardDialog(TypeOfReward rewardType) {
        currentRewardType = rewardType;
        if (rewardType == TypeOfReward.Free) {
            UpdateRewardLabel(freeRewardAmount);
        }
        else if (rewardType == TypeOfReward.Video) {
            UpdateRewardLabel();
        }
        rewardDialogUI.SetActive(true);
    }

    public void CloseRewardDialog() {
        ClearTimeBasedItem();
        rewardDialogUI.SetActive(false);
    }

    public void RewardDialogYes() {
        // The lock item is released so its Unlock handler does not fire on a reward video. The
        // free path puts it back afterwards, while the video path leaves it cleared.
        LockItem tmp = currentLockItem;
        ClearLockItem();
        if (currentRewardType == TypeOfReward.Video) {
            ShowVideoBanner();
        }
        else if (currentRewardType == TypeOfReward.Free) {
            // A free reward calls the item's handler directly, without an ad, before
            // CloseRewardDialog clears that item.
            currentTimeBasedItem.OnVideoShown();
            CloseRewardDialog();
            PlaySuccess();
            currentLockItem = tmp;
        }
    }

    public void PlaySound(AudioClip clip) {
        aSource.PlayOneShot(clip);
    }

    void PlayDeny() {
        PlaySound(denySound);
    }

    void PlaySuccess() {
        PlaySound(successSound);
    }

    /// <summary>
    /// Shared static scratch fields, written on each call.
    /// </summary>
    private static string result = string.Empty;
    static int secs, mins, hours;
    public static string SecondsToTime(float seconds) {
        // For example, 3725 seconds gives 1 hour and 62 - 60 = 2 minutes, shown as "1h:02m".
        // Exactly 3600 falls to the other branch and gives "60m:00s".
        if (seconds > 3600f) {
            hours = (int)seconds / 3600;
            mins = ((int)seconds / 60 - hours * 60);
            result = string.Format("{0:0}h:{1:00}m", hours, mins);
        }
        else {
            secs = (int)seconds % 60;
            mins = (int)seconds / 60;
            result = string.Format("{0:0}m:{1:00}s", mins, secs);
        }
        return result;
    }

    /// <summary>
    /// The multiplier applies only when multipliers are on and an in-range index is given, and the
    /// product is truncated. For example, 3 with multiplier 1.25 adds 3. The scaled amount is
    /// returned when an index was passed, and the raw value otherwise.
    /// </summary>
    public int AddCurrency(int value, int itemIndex = -1) {
        float tmp = 1;

        if (!dontUseMultipliers && itemIndex != -1 && itemIndex < itemsRewardMultiplier.Length) {
            tmp = itemsRewardMultiplier[itemIndex];
        }
        currency += (int)(value * tmp);
        SaveCurrency();
        UpdateCurrencyUI();
        if (itemIndex != -1) {
            return (int)(value * tmp);
        }
        return value;
    }

    public int GetItemRewardMultiplierByIndex(int itemIndex) {
        // The cast truncates, so 1.25 comes back as 1.
        return (int)itemsRewardMultiplier[itemIndex];
    }

    public bool CanBuy(int price) {
        // The purchase needs enough currency and a level at least the item's levelLock.
        if (currency >= price && currentLevel >= currentLockItem.levelLock) {
            return true;
        }
        else {
            return false;
        }
    }

    public void UpdateCurrencyUI() {
        currencyLabel.text = currency.ToString();
    }

    public void SaveCurrency() {
        PlayerPrefs.SetInt("shopcurrency", currency);
    }

    public void UnlockAllItemsByType() {
        int c = 0;
        bool flag = false;
        // The break leaves only the inner loop; flag stops the outer one, so the first list
        // holding the item wins.
        for (int i = 0; !flag && i < lockItems.Count; i++) {
            for (int ii = 0; ii < lockItems[i].listItems.Count; ii++) {
                if (lockItems[i].listItems[ii].lockItem == currentLockItem) {
                    c = i;
                    flag = true;
                    break;
                }
            }
        }
        if (flag) {
            // Every item in that list becomes available and stops locking on start, not just the
            // current one.
            foreach (ListItem li in lockItems[c].listItems) {
                li.lockItem.lockOnStart = false;
                li.lockItem.available = true;
            }
        }
        else {
            Debug.LogWarning("Item wasn't found to unlock by type");
        }
    }
}

public enum TypeOfLock {
    Simple,
    Shop
}

public enum TypeOfReward {
    Free,
    Video
}

[System.Serializable]
public class ListOfList {
    /// <summary>
    /// A list's position in lockItems becomes the tens digit of each of its items' itemIndex.
    /// </summary>
    public List<ListItem> listItems;
}

[System.Serializable]
public class ListItem {
    public LockItem lockItem;
    public bool useMultiplier;
    public float multiplier;
    /// <summary>
    /// Mirrors the lock item's price when prices are generated automatically.
    /// </summary>
    public int price;
}
