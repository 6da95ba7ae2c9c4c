// Stand-in for the AdMob ad plug-in and the Google Mobile Ads type it names: no ad network can be
// reached here, so no rewarded video is ever shown.
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public delegate void RewardedVideoEvent();
    public static event RewardedVideoEvent OnRewardedVideoShown;
    public static event RewardedVideoEvent OnRewardedVideoNotShown;

    public static AdMob Instance;
    public bool useRewardBasedVideo = true;

    void Awake()
    {
        Instance = this;
    }

    public void ShowVideoBanner()
    {
        if (OnRewardedVideoNotShown != null) OnRewardedVideoNotShown();
    }

    // For tests alone: reports a rewarded video as watched to its end.
    public static void ReportVideoWatched()
    {
        if (OnRewardedVideoShown != null) OnRewardedVideoShown();
    }
}

namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd { }
}
