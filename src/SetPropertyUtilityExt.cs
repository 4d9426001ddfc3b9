/*
 * These are assign-if-changed helpers: each one writes the new value through the ref parameter
 * only when it differs, and returns whether it wrote.
 */
using UnityEngine;

internal static class SetPropertyUtilityExt {
    public static bool SetColor(ref Color currentValue, Color newValue) {
        // The four channels are compared exactly, so any float difference counts as a change.
        if (currentValue.r == newValue.r &&
                currentValue.g == newValue.g &&
                currentValue.b == newValue.b &&
                currentValue.a == newValue.a)
            return false;

        currentValue = newValue;
        return true;
    }

    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct {
        if (currentValue.Equals(newValue))
            return false;

        currentValue = newValue;
        return true;
    }

    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class {
        // Two nulls count as equal, while a null current value with a non-null new value counts as
        // a change.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            return false;

        currentValue = newValue;
        return true;
    }
}
