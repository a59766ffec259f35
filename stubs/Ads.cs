// Stand-ins for the ad services (Unity Ads, and AdMob through the Prime31 plug-in): they show nothing
// and write one console line per ad shown. A rewarded video reports Finished unless a test sets result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;

        public static void Show() { Console.WriteLine("ads: video shown"); }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ads: " + placementId + " shown, " + result);
            options.resultCallback?.Invoke(result);
        }
    }
}

namespace Prime31
{
    // A requested interstitial becomes ready; displaying it uses it up.
    public static class AdMobAndroid
    {
        static bool ready;

        public static bool isInterstitialReady() => ready;
        public static void requestInterstitial(string adUnitId) { ready = true; }

        public static void displayInterstitial()
        {
            if (ready) Console.WriteLine("ads: interstitial shown");
            ready = false;
        }
    }
}
