/*
 * Parses HTML-style color strings through Unity's ColorUtility and caches each result by its input
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ProviderColor
{
    static Dictionary<string, Color> cache = new Dictionary<string, Color>();
    
    public static Color parseHex(string hex)
    {
        if (cache.ContainsKey(hex))
        {
            return cache[hex];
        }
        Color value;
        // The result is cached whether or not parsing succeeded.
        ColorUtility.TryParseHtmlString(hex, out value);
        cache.Add(hex, value);
        return value;
    }
}
