/*
 * Reads typed values out of a parsed JsonObject. Each getter falls back to its default when the
 * object is null, the key is missing or the value is null. The file also parses ints and toggles a
 * component's GameObject.
 */
using System;
using SimpleJson;
using UnityEngine;

/// <summary>
/// JSON and UI helpers shared by the game's scripts.
/// </summary>
public static class Utilss
{
    public static int GetInt(JsonObject json, string key, int def = 0)
    {
        object value;
        if (json == null || !json.TryGetValue(key, out value) || value == null) return def;
        // Convert rounds a double to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4.
        try { return Convert.ToInt32(value); }
        catch (FormatException) { return def; }
    }

    public static float GetFloat(JsonObject json, string key, float def = 0)
    {
        object value;
        if (json == null || !json.TryGetValue(key, out value) || value == null) return def;
        try { return Convert.ToSingle(value); }
        catch (FormatException) { return def; }
    }

    public static string GetString(JsonObject json, string key, string def = null)
    {
        object value;
        if (json == null || !json.TryGetValue(key, out value) || value == null) return def;
        return value.ToString();
    }

    public static bool GetBool(JsonObject json, string key, bool def = false)
    {
        object value;
        if (json == null || !json.TryGetValue(key, out value) || value == null) return def;
        if (value is bool) return (bool)value;
        // Any other value counts as true only when its text is "1" or "true" in any case, so "yes"
        // or 2 give false.
        string s = value.ToString();
        return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    public static JsonArray GetArray(JsonObject json, string key)
    {
        object value;
        if (json == null || !json.TryGetValue(key, out value)) return null;
        // A present key whose value is not an array gives null.
        return value as JsonArray;
    }

    public static int TryParseInt(string s)
    {
        int value;
        return int.TryParse(s, out value) ? value : 0;
    }

    public static void SetActive(this Component c, bool active)
    {
        c.gameObject.SetActive(active);
    }
}
