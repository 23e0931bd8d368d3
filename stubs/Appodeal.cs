// Stand-in for the Appodeal ads SDK, not the SDK itself: no network and no ads. An ad type passed
// to initialize counts as loaded; initialize, show and hide print what they did.
using System;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int BANNER = 1, BANNER_TOP = 2, BANNER_BOTTOM = 4, INTERSTITIAL = 8, REWARDED_VIDEO = 16;
        static int loaded;
        static bool testing;

        public static void disableLocationPermissionCheck() { }
        public static void setTesting(bool testMode) => testing = testMode;

        public static void initialize(string appKey, int adTypes)
        {
            loaded = adTypes;
            Console.WriteLine("ads: initialize " + appKey + (testing ? " in test mode" : ""));
        }

        public static bool isLoaded(int adTypes) => (loaded & adTypes) != 0;
        public static void show(int adTypes) => Console.WriteLine("ads: show " + Name(adTypes));
        public static void hide(int adTypes) => Console.WriteLine("ads: hide " + Name(adTypes));

        static string Name(int adTypes) =>
            adTypes == BANNER_TOP ? "banner at top" : adTypes == BANNER_BOTTOM ? "banner at bottom" : adTypes == INTERSTITIAL ? "interstitial" : "banner";
    }
}
