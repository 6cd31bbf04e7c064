// Stand-in for the Unity engine: Unity Ads (shown at once, watched to the end) and Unity Analytics (events printed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId { get; private set; } = "0";
        public static bool testMode { get; private set; } = true;
        static bool isInitialized;
        /// <summary>Set by a test: no placement has an ad ready (no fill).</summary>
        public static bool noFill;

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }
        public static bool IsReady(string placementId) => isInitialized && !noFill;
        internal static void Reset() { gameId = "0"; testMode = true; isInitialized = false; noFill = false; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (!Debug.Quiet) Console.Error.WriteLine("[Ads] show " + placementId);
            // The callback runs at once, inside Show, and reports Finished whenever Initialize was
            // called, ignoring placementId, IsReady and noFill; in Unity the ad plays over later
            // frames and may end Skipped or Failed.
            options?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            if (!Debug.Quiet) Console.Error.WriteLine("[Analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
