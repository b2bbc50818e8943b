// Stand-in for the Heyzap ad SDK (Heyzap): ad services are not rebuilt. A fetched ad is available
// until shown; showing one plays its events through the display listener at once.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static string publisherId;

        public static void Start(string publisherId, int options) => HeyzapAds.publisherId = publisherId;

        public static void ShowMediationTestSuite() =>
            Console.WriteLine($"[Heyzap] test suite: video {(HZVideoAd.IsAvailable() ? "available" : "not available")}, incentivized {(HZIncentivizedAd.IsAvailable() ? "available" : "not available")}");
    }

    /// <summary>One kind of ad: available once fetched, used up by a show that plays its events to the listener.</summary>
    class AdUnit
    {
        bool available;
        Action<string, string> listener;

        public void SetDisplayListener(Action<string, string> displayListener) => listener = displayListener;
        public void Fetch() => available = true;
        public bool IsAvailable() => available;

        public void Show(string shown, params string[] states)
        {
            available = false;
            Console.WriteLine("[Heyzap] " + shown);
            foreach (string state in states)
            {
                listener?.Invoke(state, "");
            }
        }
    }

    public static class HZVideoAd
    {
        static readonly AdUnit ad = new AdUnit();

        public static void SetDisplayListener(Action<string, string> displayListener) => ad.SetDisplayListener(displayListener);
        public static void Fetch() => ad.Fetch();
        public static bool IsAvailable() => ad.IsAvailable();
        public static void Show() => ad.Show("video shown", "show", "audio_starting", "audio_finished");
    }

    public static class HZIncentivizedAd
    {
        static readonly AdUnit ad = new AdUnit();

        /// <summary>Set by a test to have the next views cut short.</summary>
        public static bool viewCutShort;

        public static void SetDisplayListener(Action<string, string> displayListener) => ad.SetDisplayListener(displayListener);
        public static void Fetch() => ad.Fetch();
        public static bool IsAvailable() => ad.IsAvailable();

        public static void Show() => ad.Show($"rewarded video shown, {(viewCutShort ? "cut short" : "watched to the end")}",
            "show", "audio_starting", "audio_finished", viewCutShort ? "incentivized_result_incomplete" : "incentivized_result_complete");
    }
}
