/*
 * Pairs a Windows LCID with an IETF language tag for the CAB index, built either from a
 * CultureInfo or as the fixed AllLanguages wildcard.
 */
using System;
using System.Globalization;

namespace TALMEVIO.Util.CAB;

public class DriverLanguage
{
    /// <summary>
    /// Fallback with LCID 0, used when a driver's languages can't be read.
    /// </summary>
    public static DriverLanguage AllLanguages = new DriverLanguage(0, "**-**");

    public int LCID { get; }
    public string IetfLanguageTag { get; }

    public static DriverLanguage GetCurrentLanguage()
    {
        return new DriverLanguage(System.Globalization.CultureInfo.CurrentCulture);
    }

    public DriverLanguage(CultureInfo culture)
    {
        ArgumentNullException.ThrowIfNull(culture);

        LCID = culture.LCID;
        IetfLanguageTag = culture.IetfLanguageTag;
    }

    DriverLanguage(int lcid, string ietfLanguageTag)
    {
        LCID = lcid;
        IetfLanguageTag = ietfLanguageTag;
    }

    public string GetFormattedLCID()
    {
        // Formats the LCID as four-digit uppercase hex: LCID 1033 gives "0409", and AllLanguages
        // gives "0000".
        return LCID.ToString("X4", CultureInfo.InvariantCulture);
    }
}
