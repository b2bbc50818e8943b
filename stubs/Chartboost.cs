// Stand-in for the Chartboost ad SDK (ChartboostSDK): ad services are not rebuilt. Caching an
// interstitial succeeds at once; showing one prints that it is shown.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();
        readonly string name;

        CBLocation(string name) { this.name = name; }

        public static CBLocation locationFromName(string name)
        {
            if (!locations.TryGetValue(name, out CBLocation location))
            {
                locations[name] = location = new CBLocation(name);
            }
            return location;
        }

        public override string ToString() => name;
    }

    public enum CBImpressionError { Internal, NoAdFound }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial;
        // Never raised here: a failure answered at once would retry forever.
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

        public static void cacheInterstitial(CBLocation location) => didCacheInterstitial?.Invoke(location);
        public static void showInterstitial(CBLocation location) => Console.WriteLine($"[Chartboost] interstitial shown: {location}");
    }
}
