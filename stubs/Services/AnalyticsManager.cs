// Stand-in for the analytics SDK (not rebuilt): each event is logged.
using UnityEngine;

namespace App
{
    public static class AnalyticsManager
    {
        public static void TrackGameStarted()
        {
            Debug.Log("[analytics] game started");
        }

        public static void TrackGameCompleted(int reward)
        {
            Debug.Log("[analytics] game completed, reward " + reward);
        }
    }
}
