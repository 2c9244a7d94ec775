using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Debug switches. A setting is read from PlayerPrefs as the string "DEBUG_" + name, e.g.
/// DEBUG_GodMode = "true"; an unset setting gives the type's default.
/// </summary>
public class DebugManager
{
    // Shows "^key" instead of the localised texts.
    public static bool LocShowTags = false;

    private const string PREFS_PREFIX = "DEBUG_";

    //--------------------------------------------------------------

    /// <summary>
    /// The debug setting with that name converted to T, or default(T) when it is not set.
    /// </summary>
    public static T Get<T>(string key)
    {
        if (!PlayerPrefs.HasKey(PREFS_PREFIX + key))
        {
            return default(T);
        }

        return (T)Convert.ChangeType(PlayerPrefs.GetString(PREFS_PREFIX + key), typeof(T), CultureInfo.InvariantCulture);
    }
}
