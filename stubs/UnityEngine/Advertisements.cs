// Stand-in for Unity's ad service (UnityEngine.Advertisements). The ad service is not rebuilt: an ad is
// always ready, "shows" at once and reports that it finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        /// <summary>The placements that were shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();
        public static bool IsReady(string placementId) { return true; }
        public static void Show(string placementId, ShowOptions options)
        {
            Shown.Add(placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
