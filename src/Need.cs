/*
 * Tracks one need whose value drains over time and rises during a timed fill, then pays currency
 * and experience for what the fill added. Satisfaction starts or stops a fill. Update advances the
 * value by frame time, but only while isPlaying is set. The first draining frame after a fill
 * compares the value with the one stored when the fill began and pays the rounded-up difference.
 * Save and Load keep the value between sessions as a target time in PlayerPrefs, so it keeps
 * falling in real time while the game is closed.
 */
using UnityEngine;

[System.Serializable]
public partial class Need
{
    public int NeedIndex;
    public float SpendingSpeed;
    public float SatisfactionSpeed;
    public float SatisfactionTime;
    public float SatisfactionTimer;
    public float CurrentValue;
    public bool isPlaying;
    public bool isSatisfaction;
    public bool noMoney;
    public int[] Depends;

    public float money;
    /// <summary>
    /// Set on each filling frame unless noMoney is true. The next draining frame pays once and
    /// clears it, so each fill pays at most once.
    /// </summary>
    bool give;
    /// <summary>
    /// Every draining frame arms this so that the next filling frame records beforeSatis. It starts
    /// false, so a fill that begins before any draining frame has run keeps beforeSatis at its
    /// initial 0.
    /// </summary>
    bool flag;
    public float beforeSatis;

    public RewardedVideoController rvc;



    public void Update()
    {
        if (isPlaying)
        {
            if (isSatisfaction)
            {
                if (flag)
                {
                    beforeSatis = CurrentValue;
                    flag = false;
                }

                if (!noMoney)
                    give = true;

                CurrentValue += Time.deltaTime * SatisfactionSpeed;

                SatisfactionTimer -= Time.deltaTime;
                // A fill ends when its timer runs out or when the value reaches 100. Both checks
                // run every frame, and the value is clamped to 100.
                if (SatisfactionTimer <= 0)
                {
                    SatisfactionTimer = 0;
                    isSatisfaction = false;
                }
                if (CurrentValue >= 100)
                {
                    SatisfactionTimer = 0;
                    isSatisfaction = false;
                    CurrentValue = 100;
                }
            }
            else
            {
                flag = true;


                // The subtraction can take the value just below zero. It is set back to 0 on the
                // following frame.
                if (CurrentValue >= 0)
                    CurrentValue -= Time.deltaTime * SpendingSpeed;
                else
                    CurrentValue = 0;
                if (give)
                {
                    give = false;
                    // The drain for this frame has already been subtracted before the payout. For
                    // example, a fill from 40 that ends at 72.3 and then drains to 72.28 pays
                    // ceil(32.28) = 33.
                    GiveExpAndMoney((int)System.Math.Ceiling(CurrentValue - beforeSatis));
                }
            }
            ColorChange();

        }
    }
    public void Satisfaction(bool end = false)
    {
        if (end)
        {
            isSatisfaction = false;
            SatisfactionTimer = 0;
        }
        else
        {
            // A need that is already at 100 does not start a fill, and any running timer is
            // cleared.
            if (CurrentValue < 100)
            {
                isSatisfaction = true;
                SatisfactionTimer = SatisfactionTime;
            }
            else
            {
                isSatisfaction = false;
                SatisfactionTimer = 0;
            }
        }
    }

    void GiveExpAndMoney(int money)
    {
        rvc.AddCurrency(money);
        BearAge.I.IncreaseExp(money);
        BearAge.I.AnimateLvlPanelForward();
    }

    void Load()
    {

        // If no key is saved, the default target lies SpendingSpeed*100 seconds ahead, so
        // CurrentValue starts at about that number. The stored string round-trips through
        // DateTime.ToString and Parse, which both use the current culture.
        System.DateTime DTime = System.DateTime.Now + System.TimeSpan.FromSeconds(SpendingSpeed * 100);
        System.DateTime startDTime = (System.DateTime.Parse(PlayerPrefs.GetString("Need" + NeedIndex.ToString(), DTime.ToString())));
        // The value becomes the number of seconds left until the stored time, so it has gone down
        // by the time spent away.
        CurrentValue = (float)(startDTime - System.DateTime.Now).TotalSeconds;
    }
    void Save()
    {
        // Stores the moment at which the value would reach zero if it fell by one per real second.
        System.DateTime DTime = System.DateTime.Now + System.TimeSpan.FromSeconds(CurrentValue);
        PlayerPrefs.SetString("Need" + NeedIndex.ToString(), DTime.ToString());
    }
}
