/*
 * Parses enum names with a fallback: result receives the default whenever parsing fails, including
 * for null input, and the return value reports success. The extension overload is case-sensitive.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class EnumExtensions
{
    public static bool TryParseWithDefault<T>(string? value, bool ignoreCase, T defaultValue, out T result)
    where T : struct
    {
        var ret = defaultValue;
        var success = Enum.TryParse<T>(value, ignoreCase, out var parsed);
        if (success)
        {
            ret = parsed;
        }

        result = ret;

        return success;
    }

    public static bool TryParseWithDefault<T>(this string? value, T defaultValue, out T result)
        where T : struct
    {
        return TryParseWithDefault(value, false, defaultValue, out result);
    }
}
