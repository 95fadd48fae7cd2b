/*
 * Stages and outcomes reported while a printer is added. Members get implicit values in
 * declaration order, so inserting one shifts every later number.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    public enum PrinterAddStatusType
    {
        /// <summary>
        /// The zero default is Unsupported, not None, which is 1.
        /// </summary>
        Unsupported,
        None,
        AddingPrinter,
        DownloadingDriver,
        DriverDownloaded,
        ExtractingDriverFiles,
        InstallingDriver,
        CreatingPrinterObject,
        UpdatingPrinterObject,
        ReplacingPrinterObject,
        DeletingPrinterObject,
        ApplyingPrinterOptions,
        ApplyingVpsxPrinterPreferences,
        SettingPrinterSecurity,
        SettingDefaultPrinter,
        LoggingPrinterAdd,
        NoDriverDefined,
        Completed,

        Failed,

        InvalidVpsxOrNoMatchingDriver,
        InvalidPrinterUrlOrIEZone,
        PrinterNotFound,
        PrinterNotLicensed,
        Loading,
        /// <summary>
        /// Other names of Completed and Failed.
        /// </summary>
        InstallationComplete = Completed,
        /// <summary>
        /// Completed is 17 and Failed is 18, and each alias shares its value. Enum.ToString on
        /// either value may therefore return either name.
        /// </summary>
        InstallationFailed = Failed
    }
}
