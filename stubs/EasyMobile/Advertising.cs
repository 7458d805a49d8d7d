// Stand-in for the ad, leaderboard, sharing and rating library, not the library: no ad network or platform is reached.
using System;
using UnityEngine;

namespace EasyMobile
{
    public enum RewardedAdNetwork { None }

    public enum AdLocation { Default }

    public static class Advertising
    {
        // a test may say that no ad is ready, or that the player closes the rewarded ad early
        public static bool RewardedAdReady = true, RewardedAdWatched = true;

        public static event Action<RewardedAdNetwork, AdLocation> RewardedAdCompleted, RewardedAdSkipped;

        public static bool IsRewardedAdReady() => RewardedAdReady;
        public static bool IsInterstitialAdReady() => true;

        public static void ShowRewardedAd()
        {
            Debug.Log("Rewarded ad shown");
            Engine.Raise(RewardedAdWatched ? RewardedAdCompleted : RewardedAdSkipped, RewardedAdNetwork.None, AdLocation.Default);
        }

        public static void ShowInterstitialAd() => Debug.Log("Interstitial ad shown");
    }

    public static class Sharing
    {
        public static void ShareScreenshot(string filename, string message, string title) => Debug.Log("Shared " + filename + ": " + message + " (" + title + ")");
    }

    public static class StoreReview
    {
        public static void RequestRating() => Debug.Log("Rating requested");
    }
}
