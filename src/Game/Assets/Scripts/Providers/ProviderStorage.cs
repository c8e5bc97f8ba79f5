/*
 * Wraps Unity PlayerPrefs. The getters fall back to 0, false or an empty string, and each setter
 * saves to disk right after writing. Booleans are stored as the ints 1 and 0. SetHashBool and
 * GetHashBool keep a set of keys inside one comma-joined string under hashKey and test membership
 * by substring.
 */
using UnityEngine;

public static class ProviderStorage
{
    static void Log(string text)
    {
        Debug.Log("[ProviderStorage] " + text);
    }

    public static bool GetBool(string key)
    {
        // Only exactly 1 reads true; any other stored int, or a missing key, reads false.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    public static void SetBool(string key, bool value)
    {
        var intValue = value ? 1 : 0;
        PlayerPrefs.SetInt(key, intValue);
        PlayerPrefs.Save();
    }

    public static void Remove(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
    }

    public static void SetHashBool(string hashKey, string key, bool value)
    {
        var data = PlayerPrefs.GetString(hashKey, "");
        if (!value)
        {
            // Removal deletes every substring occurrence of key and leaves its comma behind; for
            // example, ",a,b" with key "a" becomes ",,b".
            data = data.Replace(key, "");
        }
        else
        {
            // Adding appends even when the key is already present, so ",a" becomes ",a,a".
            data = data + "," + key;
        }
        PlayerPrefs.SetString(hashKey, data);
        Log("Set hash bool '" + data + "'");
        PlayerPrefs.Save();
    }

    public static bool GetHashBool(string hashKey, string key)
    {
        var data = PlayerPrefs.GetString(hashKey, "");
        Log(string.Format("Get hash bool ({0}, {1}): '{2}'", key, data.Contains(key), data));
        // Matches by substring, so key "a" is also found in ",ab".
        return data.Contains(key);
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
