/*
 * Forwards custom analytics events to Unity Analytics through one shared instance, and drops every
 * event while enableLog is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {

    public static AnalyticsManager instance = null;

    public bool enableLog = true;

    void Awake()
    {
        // The first instance to wake becomes the shared one; any later copy destroys its whole
        // GameObject at once.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            //Destroy other instances
            DestroyImmediate(this.gameObject);
        }
    }

    public void LogEvent(string eventId, Dictionary<string, object> dict)
    {
        if (!enableLog) return;
        Analytics.CustomEvent(eventId, dict);
    }

    public void LogEvent(string eventId)
    {
        if (!enableLog) return;
        Analytics.CustomEvent(eventId);
    }
}
