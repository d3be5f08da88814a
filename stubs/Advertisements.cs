// Stands in for Unity Ads (UnityEngine.Advertisements): a plain ad service, ready once initialized,
// that reports each ad it shows.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static string gameId;

        public static void Initialize(string id)
        {
            gameId = id;
        }

        public static bool IsReady()
        {
            return gameId != null;
        }

        public static void Show()
        {
            if (!IsReady())
                return;
            Engine.Report("ad shown");
        }
    }
}
