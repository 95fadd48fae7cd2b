/*
 * Status codes for adding, updating and deleting printers, kept in numeric bands by step. The
 * negative values mean no status, 0 to 24 cover adding, 30 covers deleting, 40 to 70 cover
 * options, security and logging, 100 to 170 cover updating, and 1000 and above are errors. The
 * second block of names are aliases that hold the same values, so an alias and its original
 * compare equal.
 */
namespace TALMEVIO.VPSX.PDM
{
    public enum DrvUtilityStatusType : int
    {
        /// <summary>
        /// Both negative values sit below AddingPrinter, which is zero, so a status of zero is a
        /// real step and not "none".
        /// </summary>
        Unsupported = -2,
        None = -1,

        AddingPrinter = 0,
        DownloadingDriver = 10,
        DriverDownloaded = 12,
        InstallingDriverForAdd = 20,
        DriverAndPortsMatch = 21,
        InstallingDriver = 22,
        CreatingWindowsPrinter = 24,

        DeletingPrinter = 30,

        ApplyingPrinterOptions = 40,
        ApplyingVpsxPrinterPreferences = 50,

        SettingPrinterSecurity = 60,
        SettingDefaultPrinter = 65,

        LoggingPrinterInstall = 70,

        UpdatingPrinter = 100,
        InstallingDriverForUpdate = 120,
        ReplacingWindowsPrinter = 124,

        LoggingPrinterUpdate = 170,

        SetStatusDisplayLevel = 996,

        /// <summary>
        /// Codes from 1000 upward name failures; 1000 and 1100 are the general add and update
        /// errors.
        /// </summary>
        ErrorAddingPrinter = 1000,
        NoDriverDefined = 1001,
        InvalidVpsxOrNoMatchingDriver = 1002,
        InvalidPrinterUrlOrIEZone = 1003,
        PrinterNotFound = 1004,
        PrinterNotLicensed = 1005,

        ErrorUpdatingPrinter = 1100,

        // Names used by the printer installer for the same codes.
        Started = AddingPrinter,
        DownloadingBegin = DownloadingDriver,
        ExtractDriverFiles = DriverDownloaded,
        InstallDriver = InstallingDriverForAdd,
        InstallDriverPackage = InstallingDriver,
        CreatePrinter = CreatingWindowsPrinter,
        DeletePrinter = DeletingPrinter,
        SetDefaultPrintOpts = ApplyingPrinterOptions,
        SetPrinterOptions = ApplyingVpsxPrinterPreferences,
        SetPrinterSecurity = SettingPrinterSecurity,
        WritePersonalPrintManagerXml = LoggingPrinterInstall,
        UpdatePrinter = UpdatingPrinter,
        UpdateDriver = InstallingDriverForUpdate,
        NotifyQueues = ReplacingWindowsPrinter,
        InvalidPrintUri = InvalidPrinterUrlOrIEZone,
        DatabaseConnectionBroken = PrinterNotFound,
        LimitedPrinterRegistrations = PrinterNotLicensed
    };
}
