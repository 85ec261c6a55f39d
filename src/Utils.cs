/*
 * Holds a helper that instantiates a prefab under a parent and sets its active state, plus
 * JSONObject extension methods that walk a key path and return a typed value or a default.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Utilities class that has helper functions.
/// </summary>
public static class Utils
{
    //SPAWN GO

    public static GameObject CreateInstance(GameObject original, GameObject parent, bool isActive)
    {
        // With worldPositionStays false, the prefab's local position, rotation and scale are kept
        // relative to the new parent.
        GameObject instance = MonoBehaviour.Instantiate(original, parent.transform, false);
        instance.SetActive(isActive);
        return instance;
    }

    //JSON HELPERS

    public static JSONObject GetObject(this JSONObject data, List<string> path, JSONObject def = null)
    {
        foreach (string key in path)
        {
            // Each key must exist at its level, and the first missing key returns the default; an
            // empty path reads the starting object itself.
            if (data.keys.Contains(key))
            {
                data = data[key];
            }
            else
            {
                return def;
            }
        }
        return data;
    }

    public static bool GetBool(this JSONObject data, List<string> path, bool def = false)
    {
        foreach (string key in path)
        {
            if (data.keys.Contains(key))
            {
                data = data[key];
            }
            else
            {
                return def;
            }
        }
        // Only a number that truncates to 1 is true: 1.7 gives true, while 2 and 0 give false.
        return (int)data.n == 1;
    }

    public static int GetInt(this JSONObject data, List<string> path, int def = 0)
    {
        foreach (string key in path)
        {
            if (data.keys.Contains(key))
            {
                data = data[key];
            }
            else
            {
                return def;
            }
        }
        // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
        return (int)data.n;
    }

    public static float GetFloat(this JSONObject data, List<string> path, float def = 0f)
    {
        foreach (string key in path)
        {
            if (data.keys.Contains(key))
            {
                data = data[key];
            }
            else
            {
                return def;
            }
        }
        return data.n;
    }

    public static string GetString(this JSONObject data, List<string> path, string def = null)
    {
        foreach (string key in path)
        {
            if (data.keys.Contains(key))
            {
                data = data[key];
            }
            else
            {
                return def;
            }
        }
        return data.str;
    }

    public static string GetString(this JSONObject data, string key, string def = null)
    {
        // Single-key form of the path lookup.
        return GetString(data, new List<string> { key }, def);
    }
}
