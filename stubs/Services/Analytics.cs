// Stand-in for the Flurry analytics plug-in (namespace Analytics): the service records and prints
// each event; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public interface IAnalytics
    {
        void StartSession(string iosApiKey, string androidApiKey);
        void LogEvent(string eventName);
        void BeginLogEvent(string eventName);
        void EndLogEvent(string eventName);
    }

    public class Flurry : IAnalytics
    {
        public static Flurry Instance { get; } = new Flurry();

        public readonly List<string> events = new List<string>();

        public void StartSession(string iosApiKey, string androidApiKey) { Engine.Out.WriteLine("Analytics: session started"); }

        public void LogEvent(string eventName)
        {
            events.Add(eventName);
            Engine.Out.WriteLine("Analytics: " + eventName);
        }

        /// <summary>A timed event: recorded when it begins and when it ends.</summary>
        public void BeginLogEvent(string eventName) { LogEvent(eventName + " (begin)"); }

        public void EndLogEvent(string eventName) { LogEvent(eventName + " (end)"); }
    }

    public static class FlurryAndroid
    {
        public static void SetLogEnabled(bool enabled) { }
        public static void SetLogEvents(bool logEvents) { }
        public static void SetLogLevel(int level) { }
    }
}
