// Stand-in for Unity Ads (an ad service that can't be had here): always ready once initialized;
// Show prints that a video is shown and reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode) { isInitialized = true; }

        public static bool isReady() { return isInitialized; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("[ad] a video is shown");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }
}
