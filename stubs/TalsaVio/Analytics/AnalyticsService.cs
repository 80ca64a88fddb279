// Stand-in for the analytics service (the maker's service that sends the app's events to an analytics backend). It is
// not rebuilt: when the application quits it tracks "App Exit" through every IAnalyticsObserver in the loaded scenes,
// in Priority order (highest first), and prints the event with its info. The game's IAnalyticsObserver lies beyond
// this project, so observers are the components whose type has an interface of that name. Not the service; just
// enough for the game's observers to be heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalsaVio.Analytics
{
    public class AnalyticsService : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationQuit()
        {
            Track("App Exit");
        }

        void Track(string eventName)
        {
            Dictionary<string, object> eventInfo = new Dictionary<string, object>();
            IEnumerable<MonoBehaviour> observers = FindObjectsOfType<MonoBehaviour>()
                .Where(b => ObserverInterface(b) != null)
                .OrderByDescending(b => (int)ObserverInterface(b).GetProperty("Priority").GetValue(b));
            foreach (MonoBehaviour observer in observers)
            {
                ObserverInterface(observer).GetMethod("OnTrackEvent").Invoke(observer, new object[] { eventName, eventInfo });
            }
            Debug.Log("Analytics: " + eventName + string.Concat(eventInfo.Select(e => ", " + e.Key + ": " + e.Value)));
        }

        static Type ObserverInterface(MonoBehaviour behaviour)
        {
            return behaviour.GetType().GetInterface("IAnalyticsObserver");
        }
    }
}
