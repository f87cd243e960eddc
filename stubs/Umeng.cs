// Stand-in for the Umeng analytics SDK: events are recorded in a list (and printed when logging
// is on) instead of being sent.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static List<string> events = new List<string>();
        static bool log;

        static Analytics() { EngineLoop.Resetting += () => { events.Clear(); log = false; }; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Record("start " + appKey + " " + channelId); }

        public static void SetLogEnabled(bool value) { log = value; }

        internal static void Record(string e)
        {
            events.Add(e);
            if (log) Debug.Log("Umeng: " + e);
        }
    }

    public static class GA
    {
        public static void StartLevel(string level) { Analytics.Record("startLevel " + level); }

        public static void FinishLevel(string level) { Analytics.Record("finishLevel " + level); }
    }
}
