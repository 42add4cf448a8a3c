/*
 * Every getter goes through Get, which returns null for a missing or non-object JSON value or an
 * absent key; the typed getters then return their default. GetInt64 is the shared integer path,
 * and GetInt, GetFloat and GetBool reuse it for numbers. Numeric strings are parsed with the
 * invariant culture, so "1.5" reads the same on every device.
 */
using System;
using System.Globalization;
using LitJson;

/// <summary>
/// Reads typed values from a JSON object. A missing object, key or null value, or one that does not
/// convert, gives the default (an empty string for strings).
/// </summary>
public class JsonDataConverter
{
    private static JsonData Get(JsonData data, string key)
    {
        if (data == null || !data.IsObject || !data.ContainsKey(key))
        {
            return null;
        }
        return data[key];
    }

    /// <summary>
    /// Gives the text form of a scalar: doubles use the invariant culture, so 1.5 stays "1.5", and
    /// objects or arrays come back as their JSON text.
    /// </summary>
    private static string Text(JsonData value)
    {
        if (value == null)
        {
            return null;
        }
        if (value.IsString)
        {
            return (string)value;
        }
        if (value.IsDouble)
        {
            return ((double)value).ToString(CultureInfo.InvariantCulture);
        }
        if (value.IsBoolean)
        {
            return ((bool)value) ? "true" : "false";
        }
        if (value.IsInt || value.IsLong)
        {
            return value.ToString();
        }
        return value.ToJson();
    }

    public static string GetString(JsonData data, string key)
    {
        // A missing key gives an empty string, never null.
        return Text(Get(data, key)) ?? string.Empty;
    }

    public static long GetInt64(JsonData data, string key, long defaultValue)
    {
        JsonData value = Get(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (long)value;
        }
        if (value.IsDouble)
        {
            // Fractions are cut toward zero: 3.9 gives 3 and -3.9 gives -3.
            return (long)(double)value;
        }
        if (value.IsBoolean)
        {
            return ((bool)value) ? 1 : 0;
        }
        double d;
        // A string such as "12.7" parses as a double and gives 12; "abc" gives the default.
        if (value.IsString && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            return (long)d;
        }
        return defaultValue;
    }

    public static int GetInt(JsonData data, string key, int defaultValue)
    {
        // Outside a checked context the cast keeps only the low 32 bits, so values beyond int's
        // range wrap instead of clamping.
        return (int)GetInt64(data, key, defaultValue);
    }

    public static int GetInt(JsonData data, string key)
    {
        return GetInt(data, key, 0);
    }

    public static float GetFloat(JsonData data, string key, float defaultValue)
    {
        JsonData value = Get(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsDouble)
        {
            return (float)(double)value;
        }
        if (value.IsInt || value.IsLong)
        {
            // The value is read again as a long through GetInt64 and then widened to float.
            return GetInt64(data, key, 0);
        }
        float f;
        if (value.IsString && float.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            return f;
        }
        return defaultValue;
    }

    public static float GetFloat(JsonData data, string key)
    {
        return GetFloat(data, key, 0f);
    }

    public static bool GetBool(JsonData data, string key, bool defaultValue)
    {
        JsonData value = Get(data, key);
        if (value == null)
        {
            return defaultValue;
        }
        if (value.IsBoolean)
        {
            return (bool)value;
        }
        if (value.IsInt || value.IsLong || value.IsDouble)
        {
            // Any non-zero number is true, but 0.5 is first cut to 0 by GetInt64 and so gives
            // false.
            return GetInt64(data, key, 0) != 0;
        }
        // What is left here are strings and containers: " TRUE " becomes "true" and gives true, an
        // empty string gives false, and "yes" gives the default.
        string s = Text(value).Trim().ToLowerInvariant();
        if (s == "true" || s == "1")
        {
            return true;
        }
        if (s == "false" || s == "0" || s == "")
        {
            return false;
        }
        return defaultValue;
    }
}
