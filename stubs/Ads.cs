// Stand-ins for the ad services (MoPub, and Heyzap's incentivized video): no ad network is
// reached. Ads load at once and play to their end; what is shown is reported on the console.
using System;

public static class MoPubAds
{
    public const string _HeyZappVideoRewardId = "reward-video";
    public const string _interstitialOnStartId = "interstitial-on-start";
    public const string _interstitialOnSelectionId = "interstitial-on-selection";

    /// <summary>The scene points these at its handlers, as the ad plug-in's events would be.</summary>
    public static Action onRewardedVideoLoaded, onRewardedVideoComplete;

    public static void requestRewardVideo(string adUnitId)
    {
        onRewardedVideoLoaded?.Invoke();
    }

    public static void showRewardVideo(string adUnitId)
    {
        Console.WriteLine("ad: reward video " + adUnitId);
        onRewardedVideoComplete?.Invoke();
    }

    public static void showAd(string adUnitId)
    {
        Console.WriteLine("ad: interstitial " + adUnitId);
    }

    public static void showBanner()
    {
        Console.WriteLine("ad: banner");
    }
}

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        static bool available;

        /// <summary>The scene points this at its handler for a video watched to its end.</summary>
        public static Action onCompleted;

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Fetch()
        {
            available = true;
        }

        public static void Show()
        {
            if (available)
            {
                available = false;
                Console.WriteLine("ad: incentivized video");
                onCompleted?.Invoke();
            }
        }
    }
}
