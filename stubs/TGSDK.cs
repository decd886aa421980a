// Stand-in for the TGSDK ad service (not rebuilt): no ad is fetched or played. It prints what it
// is asked and notes the ad shown; the host calls AdCompleteCallback, as the service would, when
// that ad has played to its end.
using System;

namespace Together
{
    public static class TGSDK
    {
        static bool initialized, preloaded;
        public static string shownAd;
        public static Action<string> AdCompleteCallback;

        public static void Initialize(string appId)
        {
            initialized = true;
            Console.WriteLine("[TGSDK] initialized for " + appId);
        }

        public static void PreloadAd()
        {
            preloaded = initialized;
            Console.WriteLine("[TGSDK] ad preloaded");
        }

        public static bool CouldShowAd(string placement) => preloaded;

        public static void ShowAd(string placement)
        {
            shownAd = placement;
            Console.WriteLine("[TGSDK] ad shown: " + placement);
        }
    }
}
