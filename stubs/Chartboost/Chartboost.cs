// Stand-in for the Chartboost ad plug-in (an ad service that can't be had here): its events are
// never raised and caching does nothing.
using System;

namespace ChartboostSDK
{
    public enum CBImpressionError { Internal, NoAdFound, NetworkFailure }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
#pragma warning disable 0067
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
#pragma warning restore 0067

        public static void cacheInterstitial(CBLocation location) { }
    }
}
