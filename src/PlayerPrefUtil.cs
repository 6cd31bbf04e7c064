/*
 * Static wrappers over Unity PlayerPrefs with string values. Merge writes and saves to disk at
 * once, and Equals returns false for a missing key.
 */
using System;
using UnityEngine;

public class PlayerPrefUtil {
    public PlayerPrefUtil () {
    }

    public static void Merge (string field, string value) {
        // Deleting first has no effect on the result, because SetString overwrites an existing
        // key.
        if (Exits (field)) {
            Delete (field);
        }
        PlayerPrefs.SetString (field, value);
        PlayerPrefs.Save ();
    }

    public static void Delete (string key) {
        PlayerPrefs.DeleteKey (key);
    }

    public static bool Exits (string key) {
        return PlayerPrefs.HasKey (key);
    }

    public static string Get (string key) {
        return PlayerPrefs.GetString (key);
    }

    public static string Get (string key, string defaultValue) {
        return PlayerPrefs.GetString (key, defaultValue);
    }

    public static bool Equals (string key, string value) {
        if (Exits (key)) {
            return Get (key).Equals (value);
        }
        return false;
    }
}
