/*
 * Forwards an enum value to the extension that reads its description.
 */
using TALMEVIO.Extensions;

namespace TALMEVIO.Util;

public static class EnumUtils
{
    public static string GetDescription(Enum value) => EnumExtensions.GetDescriptionAttribute(value);
}
