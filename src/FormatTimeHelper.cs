using System;
using System.Globalization;
//Formats a position or duration in seconds for display.
public static class FormatTimeHelper
{
    /// <summary>
    /// Negative values clamp to 0, and hh wraps each day: 3725 gives "01:02:05" and 90000 gives
    /// "01:00:00". NaN throws.
    /// </summary>
    public static string ConvertSecToTime(double seconds) => TimeSpan.FromSeconds(Math.Max(0, seconds)).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
}
