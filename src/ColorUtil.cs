/*
 * Turns "#RRGGBB" or "#RRGGBBAA" text into a Color: each hex pair becomes one channel divided by
 * 255, so "FF" gives 1 and "80" about 0.502, and six digits give alpha 1.
 */
using System.Globalization;
using UnityEngine;

public static class ColorUtil
{
    /// <summary>A colour from "#RRGGBB" or "#RRGGBBAA"; without alpha it is opaque.</summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        float r = Channel(hex, 0);
        float g = Channel(hex, 2);
        float b = Channel(hex, 4);
        float a = hex.Length >= 8 ? Channel(hex, 6) : 1f;
        return new Color(r, g, b, a);
    }

    private static float Channel(string hex, int start)
    {
        return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
    }
}
