namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Flag tests on the optional option sets of printer install information.
/// </summary>
internal static class NullableEnumExtensions
{
    /// <summary>
    /// False when no options are set at all.
    /// </summary>
    public static bool HasFlag<T>(this T? value, T flag) where T : struct, Enum
        => value.HasValue && value.Value.HasFlag(flag);
}
