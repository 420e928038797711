// Stand-in for the Unity engine (not rebuilt): scene loading and Analytics.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: objects not kept are destroyed and the host builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string eventName, IDictionary<string, object> data)
        {
            List<string> parts = new List<string>();
            if (data != null) foreach (KeyValuePair<string, object> kv in data) parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics " + eventName + " " + string.Join(",", parts));
            return AnalyticsResult.Ok;
        }
    }
}
