// Stands in for Unity Ads (UnityEngine.Advertisements): a plain ad service, ready once initialized,
// that reports each ad it shows.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static string GameId { get; private set; }
        public static int ShowCount { get; private set; }

        public static void Initialize(string id)
        {
            GameId = id;
        }

        public static bool IsReady()
        {
            return GameId != null;
        }

        public static void Show()
        {
            if (!IsReady())
                return;
            ShowCount++;
            Engine.Report("ad shown");
        }
    }
}
