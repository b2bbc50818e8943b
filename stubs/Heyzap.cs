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

    public static class HZVideoAd
    {
        static bool available;
        static Action<string, string> listener;

        public static void SetDisplayListener(Action<string, string> displayListener) => listener = displayListener;
        public static void Fetch() => available = true;
        public static bool IsAvailable() => available;

        public static void Show()
        {
            available = false;
            Console.WriteLine("[Heyzap] video shown");
            foreach (string state in new[] { "show", "audio_starting", "audio_finished" })
            {
                listener?.Invoke(state, "");
            }
        }
    }

    public static class HZIncentivizedAd
    {
        static bool available;
        static Action<string, string> listener;

        /// <summary>Set by a test to have the next views cut short.</summary>
        public static bool viewCutShort;

        public static void SetDisplayListener(Action<string, string> displayListener) => listener = displayListener;
        public static void Fetch() => available = true;
        public static bool IsAvailable() => available;

        public static void Show()
        {
            available = false;
            Console.WriteLine($"[Heyzap] rewarded video shown, {(viewCutShort ? "cut short" : "watched to the end")}");
            foreach (string state in new[] { "show", "audio_starting", "audio_finished", viewCutShort ? "incentivized_result_incomplete" : "incentivized_result_complete" })
            {
                listener?.Invoke(state, "");
            }
        }
    }
}
