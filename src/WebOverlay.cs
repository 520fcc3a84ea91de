using System.Globalization;
using UnityEngine;

/// <summary>
/// Helpers for values the web page hands over.
/// </summary>
public class WebOverlay
{
    /// <summary>
    /// Turns "RRGGBB" (with or without a leading '#') into an opaque colour, e.g. "FF8000" gives
    /// (1, 0.5, 0). Text that is not a hex colour gives white.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = (hex ?? string.Empty).Trim().TrimStart('#');
        int rgb;
        if (hex.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
            return Color.white;

        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }
}
