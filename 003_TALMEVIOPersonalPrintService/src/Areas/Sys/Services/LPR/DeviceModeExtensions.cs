using System.Runtime.Versioning;
using TALMEVIO.Win32.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;

/// <summary>
/// Reads Windows device mode values as the print server names them.
/// </summary>
[SupportedOSPlatform("windows")]
internal static class DeviceModeExtensions
{
    /// <summary>
    /// The print server's name for the device mode's paper size (DMPAPER_* in wingdi.h); null for
    /// sizes it has no name for.
    /// </summary>
    public static string? GetVpsxPaperSize(this DeviceMode deviceMode) => deviceMode.PaperSize switch
    {
        1 => "LETTER",          // DMPAPER_LETTER
        4 => "LEDGER",          // DMPAPER_LEDGER
        5 => "LEGAL",           // DMPAPER_LEGAL
        7 => "EXECUTIVE",       // DMPAPER_EXECUTIVE
        8 => "A3",              // DMPAPER_A3
        9 => "A4",              // DMPAPER_A4
        11 => "A5",             // DMPAPER_A5
        12 => "B4_JIS",         // DMPAPER_B4 (JIS)
        13 => "B5_JIS",         // DMPAPER_B5 (JIS)
        19 => "ENV_9",          // DMPAPER_ENV_9
        20 => "ENV_10",         // DMPAPER_ENV_10
        27 => "ENV_DL",         // DMPAPER_ENV_DL
        28 => "ENV_C5",         // DMPAPER_ENV_C5
        34 => "ENV_B5",         // DMPAPER_ENV_B5
        37 => "ENV_MONARCH",    // DMPAPER_ENV_MONARCH
        70 => "A6",             // DMPAPER_A6
        88 => "B6_JIS",         // DMPAPER_B6_JIS
        _ => null
    };
}
