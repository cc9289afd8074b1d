// Stand-in for Flurry Analytics (KHD): the analytics object is created on first use, kept across
// scenes, and logs the events.
using System.Collections.Generic;
using UnityEngine;

namespace KHD
{
    public static class SingletonCrossSceneAutoCreate<T> where T : MonoBehaviour
    {
        private static T instance = null;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public class FlurryAnalytics : MonoBehaviour
    {
        /// <summary>
        /// This stub only logs the call; the Flurry plugin starts a session with the platform's API
        /// key and sends events to Flurry's servers.
        /// </summary>
        public void StartSession(string iosApiKey, string androidApiKey, bool sendErrorsToFlurry)
        {
            Debug.Log("Flurry: session started");
        }

        public void LogEvent(string eventName)
        {
            Debug.Log("Flurry: event " + eventName);
        }

        public void LogEvent(string eventName, bool timed)
        {
            Debug.Log("Flurry: event " + eventName + (timed ? " (timed)" : ""));
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            Debug.Log("Flurry: event " + eventName + " " + Format(parameters));
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            Debug.Log("Flurry: end of timed event " + eventName + " " + Format(parameters));
        }

        private static string Format(Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return "{}";
            }
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> p in parameters)
            {
                pairs.Add(p.Key + "=" + p.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
    }
}
