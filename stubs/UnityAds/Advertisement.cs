// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad service: it plays nothing.
// Placements are ready once Initialize ran; Show hands ShowResult.Finished to the result callback.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            // isInitialized turns true at once, ignoring both arguments; Unity Ads sets it only
            // after its service answers.
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }

        public static class Banner
        {
            public static bool isShowing { get; private set; }

            public static void Show(string placementId)
            {
                isShowing = true;
            }

            public static void Hide(bool destroy)
            {
                isShowing = false;
            }
        }
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public enum ShowResult { Failed, Skipped, Finished }
}
