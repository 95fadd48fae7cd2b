/*
 * Turns the time left until an optional expiry into text of two units, such as weeks and days or
 * minutes and seconds. GetExpireText picks the pair from the largest whole unit reached.
 * CalculateTimeUnits splits the floored smaller-unit total into the two counts. GetTimeString
 * joins them through a caller-supplied localizer, which receives the unit words and the EXPIRED
 * key.
 */
using System.Text;
using TALMEVIO.Extensions;

namespace TALMEVIO.Util;

public class PrettyPrintDateTimeOffset
{
    /// <summary>
    /// Floors the smaller-unit total and splits it by majorFactor, e.g. 29.7 hours with factor 24
    /// gives 1 day and 5 hours.
    /// </summary>
    public static void CalculateTimeUnits(double roundedMinorUnit, int majorFactor, out int majorUnit, out int minorUnit)
    {
        var minorTotal = (int)(Math.Floor(roundedMinorUnit));
        majorUnit = minorTotal / majorFactor;
        minorUnit = minorTotal - (majorUnit * majorFactor);
    }

    public static string GetTimeString(string majorUnitSingular, string majorUnitPlural, int majorUnit, string minorUnitSingular, string minorUnitPlural, int minorUnit, Func<string, string> localizeFunc)
    {
        var sb = new StringBuilder();

        if (majorUnit != 0)
        {
            sb.Append(majorUnit).Append(' ').Append(majorUnit == 1 ? localizeFunc.Invoke(majorUnitSingular) : localizeFunc.Invoke(majorUnitPlural));
        }

        // The smaller unit is written when it is nonzero, or on its own when the larger unit is
        // zero, so two zeros still give text such as "0 seconds".
        if (minorUnit != 0 || majorUnit == 0)
        {
            if (majorUnit != 0)
            {
                sb.Append(' ');
            }

            sb.Append(minorUnit).Append(' ').Append(minorUnit == 1 ? localizeFunc.Invoke(minorUnitSingular) : localizeFunc.Invoke(minorUnitPlural));
        }

        return sb.ToString();
    }

    public static string GetExpireText(DateTimeOffset? offset, Func<string, string> localizeFunc, DateTimeOffset? now = null)
    {
        if (offset == null)
        {
            return "";
        }

        if (offset.IsExpired())
        {
            return localizeFunc.Invoke("EXPIRED");
        }

        // The reference time is defaulted only after the expiry check; callers may pass it to get
        // a fixed result.
        now ??= DateTimeOffset.UtcNow;

        var diff = offset.Value - now.Value;
        var days = diff.TotalDays;
        var hours = diff.TotalHours;
        var mins = diff.TotalMinutes;
        var secs = diff.TotalSeconds;

        if (days >= 7)
        {
            CalculateTimeUnits(days, 7, out var weeks, out var days2);

            return GetTimeString("week", "weeks", weeks, "day", "days", days2, localizeFunc);
        }

        if (days >= 1)
        {
            CalculateTimeUnits(hours, 24, out var days2, out var hours2);

            return GetTimeString("day", "days", days2, "hour", "hours", hours2, localizeFunc);
        }

        if (hours >= 1)
        {
            CalculateTimeUnits(mins, 60, out var hours2, out var mins2);

            return GetTimeString("hour", "hours", hours2, "minute", "minutes", mins2, localizeFunc);
        }

        CalculateTimeUnits(secs, 60, out var mins3, out var secs2);

        return GetTimeString("minute", "minutes", mins3, "second", "seconds", secs2, localizeFunc);
    }
}
