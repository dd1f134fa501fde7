using System;
using System.Collections.Generic;
using UnityEngine;

public static class MgEnumExtension
{
    /// <summary>The enum value's name.</summary>
    public static string ConvertToString(this Enum value)
    {
        return value.ToString();
    }

    /// <summary>The value named by the string (any case), else the default.</summary>
    public static T ConvertToEnum<T>(this string value, T defaultValue) where T : struct
    {
        T result;
        if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result))
        {
            return result;
        }
        return defaultValue;
    }
}

public static class MgDictionaryExtension
{
    public static TValue SafeGet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        TValue value;
        return dictionary != null && dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>Adds the key or replaces its value.</summary>
    public static void SafeSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }

    /// <summary>The key's value, else the default key's value.</summary>
    public static TValue SafeGetByDefKey<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TKey defaultKey)
    {
        TValue value;
        return dictionary != null && dictionary.TryGetValue(key, out value) ? value : dictionary.SafeGet(defaultKey, default(TValue));
    }

    /// <summary>Sets every value of the enum key type to the value.</summary>
    public static Dictionary<TKey, TValue> DefValueForEnumKey<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value) where TKey : struct, Enum
    {
        foreach (TKey key in Enum.GetValues(typeof(TKey)))
        {
            dictionary[key] = value;
        }
        return dictionary;
    }
}

public static class MgUnityExtension
{
    /// <summary>Prefixes a log message with the game time.</summary>
    public static string AddTime(string message)
    {
        return "[" + Time.realtimeSinceStartup.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + "] " + message;
    }

    /// <summary>The first descendant with the name, depth first; null when there is none.</summary>
    public static GameObject FindChild(this GameObject parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            var found = child.gameObject.FindChild(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
