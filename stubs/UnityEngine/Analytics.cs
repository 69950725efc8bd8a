// Stand-in for UnityEngine.Analytics (Unity Analytics service, not rebuilt): each event is logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string line)
        {
            Debug.Log("Analytics " + line);
            // Every call answers Ok and sends nothing, where Unity Analytics can also report
            // failures such as being disabled.
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult GameStart() => Send("GameStart");
        public static AnalyticsResult LevelStart(string levelName) => Send("LevelStart " + levelName);
        public static AnalyticsResult LevelFail(string levelName) => Send("LevelFail " + levelName);
        public static AnalyticsResult LevelComplete(string levelName) => Send("LevelComplete " + levelName);

        public static AnalyticsResult GameOver(string name, IDictionary<string, object> eventData) =>
            Send("GameOver " + name + (eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value))));
    }
}
