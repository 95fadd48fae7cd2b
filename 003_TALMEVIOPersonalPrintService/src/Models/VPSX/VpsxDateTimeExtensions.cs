using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// Provides display text for VPSX job timestamps
    /// </summary>
    public static class VpsxDateTimeExtensions
    {
        /// <summary>
        /// Converts a timestamp to local time text in the user's preferred format
        /// </summary>
        /// <param name="timestamp">The nullable timestamp to convert</param>
        /// <param name="format">Date and time format; null or empty uses the current culture's general format</param>
        /// <returns>The formatted local time, or an empty string for null</returns>
        public static string ToText(this DateTimeOffset? timestamp, string? format)
        {
            if (!timestamp.HasValue)
                return string.Empty;

            var local = timestamp.Value.ToLocalTime();
            return string.IsNullOrEmpty(format)
                ? local.ToString("G", CultureInfo.CurrentCulture)
                : local.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
