using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps values in PlayerPrefs: ints as ints, bools as 1 and 0, anything else as its invariant
/// text. Every caller passes true as the flag; it changes nothing here.
/// </summary>
public class PlayPrefsSaver : IDataSaver
{
    public void Save<T>(string key, T value, bool flag)
    {
        object boxed = value;
        if (boxed is int)
        {
            PlayerPrefs.SetInt(key, (int)boxed);
        }
        else if (boxed is bool)
        {
            PlayerPrefs.SetInt(key, (bool)boxed ? 1 : 0);
        }
        else
        {
            PlayerPrefs.SetString(key, Convert.ToString(boxed, CultureInfo.InvariantCulture));
        }
    }

    public T GetValue<T>(string key, T defaultValue, bool flag)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        if (typeof(T) == typeof(int))
        {
            return (T)(object)PlayerPrefs.GetInt(key);
        }
        if (typeof(T) == typeof(bool))
        {
            return (T)(object)(PlayerPrefs.GetInt(key) != 0);
        }
        return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T), CultureInfo.InvariantCulture);
    }
}
