/*
 * Shows the "rewardedVideo" Unity Ads placement and calls the callback once the ad closes,
 * whatever the result. If the placement isn't ready, nothing is shown and the callback never runs.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Simple class that handles ad loading.
/// </summary>
public class AdController : MonoBehaviour
{
	public static AdController instance;

	void Awake()
    {
        instance = this;
	}

    public void ShowRewardAd(Action callback)
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = result =>
            {
                if (callback != null)
                {
                    callback();
                }
            }};
            Advertisement.Show("rewardedVideo", options);
        }
    }
}
