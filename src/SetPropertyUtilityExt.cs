/*
 * Assigns a new value to a ref field only when it differs, returning true if it changed and false
 * if it already matched, so callers can skip follow-up work on an unchanged set.
 */
using UnityEngine;
using UnityEngine.Events;

internal static class SetPropertyUtilityExt {
    public static bool SetColor(ref Color32 currentValue, Color32 newValue)
    {
        if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
            return false;

        currentValue = newValue;
        return true;
    }
    public static bool SetStruct<T>(ref T currentValue, T newValue)
        where T : struct
    {
        if (currentValue.Equals(newValue))
            return false;

        currentValue = newValue;
        return true;
    }

    public static bool SetClass<T>(ref T currentValue, T newValue)
        where T : class
    {
        // Two nulls count as equal. A null current value with a non-null new one is always
        // assigned, so Equals is only ever called on a non-null current value.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            return false;

        currentValue = newValue;
        return true;
    }
}
