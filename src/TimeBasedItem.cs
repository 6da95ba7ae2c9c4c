using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A reward that the reward dialog grants: RewardedVideoController calls OnVideoShown when the
/// video was watched, or at once for a free reward, and that runs onVideoShown.
/// </summary>
public class TimeBasedItem : MonoBehaviour {

    public List<EventDelegate> onVideoShown = new List<EventDelegate>();

    public void OnVideoShown() {
        EventDelegate.Execute(onVideoShown);
    }
}
