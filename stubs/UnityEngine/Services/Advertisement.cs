// Stand-in for the ad service, no ad network: the rewarded placement is always ready and a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => placementId == "rewardedVideo";

        public static void Show(string placementId, ShowOptions options)
        {
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
