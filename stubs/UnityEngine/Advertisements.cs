// Stand-in for Unity Ads, written for this project: no ad is served; it counts the ads shown and
// answers a rewarded ad with the result it holds.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool ready;
        public static int shown;
        public static ShowResult result = ShowResult.Finished;

        public static bool isSupported => true;

        public static void Initialize(string gameId) => ready = true;

        public static bool IsReady(string placementId) => ready;

        public static void Show() => shown++;

        public static void Show(string placementId, ShowOptions options)
        {
            shown++;
            options.resultCallback(result);
        }

        internal static void Reset()
        {
            ready = false;
            shown = 0;
            result = ShowResult.Finished;
        }
    }
}
