// Stand-in for the Appodeal ads SDK, not the SDK itself: no network and no ads. An ad type passed
// to initialize counts as loaded one second of game time later; initialize, show and hide print
// what they did.
using System;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int BANNER = 1, BANNER_TOP = 2, BANNER_BOTTOM = 4, INTERSTITIAL = 8, REWARDED_VIDEO = 16;
        static int loaded;
        static float loadedAt;
        static bool testing;

        public static void disableLocationPermissionCheck() { }
        public static void setTesting(bool testMode) => testing = testMode;

        public static void initialize(string appKey, int adTypes)
        {
            loaded = adTypes;
            loadedAt = Time.unscaledTime + 1;
            Console.WriteLine("ads: initialize " + appKey + (testing ? " in test mode" : ""));
        }

        public static bool isLoaded(int adTypes) => (loaded & adTypes) != 0 && Time.unscaledTime >= loadedAt;
        public static void show(int adTypes) => Console.WriteLine("ads: show " + Name(adTypes));
        public static void hide(int adTypes) => Console.WriteLine("ads: hide " + Name(adTypes));

        static string Name(int adTypes) =>
            adTypes == BANNER_TOP ? "banner at top" : adTypes == BANNER_BOTTOM ? "banner at bottom" : adTypes == INTERSTITIAL ? "interstitial" : "banner";
    }
}
