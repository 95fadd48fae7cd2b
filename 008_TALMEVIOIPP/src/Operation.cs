/*
 * Operation codes carried in a request. Standard operations sit below 0x4000 and VendorOperations
 * marks that boundary. Vendor codes group driver and install operations at 0x6000 and up, job,
 * printer and node queries at 0x7000 and up, and PPQ and PPM download and release operations at
 * 0x7100 and up.
 */
namespace TALMEVIO.IPP
{
    public enum Operation : int
    {
        /// <summary>
        /// None (0) is not used by any operation here, so it can stand for an operation that has
        /// not been set.
        /// </summary>
        None = 0,
        PrintJob = 0x0002,
        PrintUri = 0x0003,
        ValidateJob = 0x0004,
        CreateJob = 0x0005,
        SendDocument = 0x0006,
        SendUri = 0x0007,
        CancelJob = 0x0008,
        GetJobAttributes = 0x0009,
        GetJobs = 0x000A,
        GetPrinterAttributes = 0x000B,
        HoldJob=0x000C,
        ReleaseJob=0x000D,
        RestartJob=0x000E,
        PausePrinter = 0x0010,
        ResumePrinter = 0x0011,
        PurgeJobs = 0x0012,
        VendorOperations = 0x4000,

        /// <summary>
        /// Vendor extensions start here
        /// </summary>

        VpsxUploadDriver = 0x6000,
        VpsxDownloadDriver = 0x6001,
        VpsxGetPrinterInstallInfo = 0x6002,
        VpsxReportPrinterInstall = 0x6003,
        VpsxGetDriver = 0x6004,
        VpsxGetDriverUsage = 0x6005,
        VpsxGetDriverIndex = 0x6006,
        VpsxUploadDriverOption = 0x6007,
        VpsxDownloadDriverOptionFile = 0x6008,
        VpsxGetPrinterAddress = 0x6009,
        VpsxGetCupsPrinterInstallInfo = 0x600A,
        VpsxPpdFileUpload = 0x600B,
        /// <summary>
        /// A separate vendor range that repeats job and printer queries alongside the standard
        /// ones.
        /// </summary>
        VpsxPrintJob = 0x7000,
        VpsxGetJobs = 0x7001,
        VpsxGetJobAttrs = 0x7002,
        VpsxGetPrinterAttrs = 0x7003,
        VpsxGetDeviceAttrs = 0x7004,
        VpsxGetPrinters = 0x7005,
        VpsxGetNodeAttr = 0x7006,
        VpsxMessageForward = 0x7007,
        /// <summary>
        /// The PPQ and PPM entries pair a start or download operation with printed and cancel
        /// variants.
        /// </summary>
        VpsxStartPPQ = 0x7100,
        VpsxAuditCopy = 0x7101,
        VpsxSetMfpData = 0x7102,
        VpsxAuditDba = 0x7103,
        VpsxStartPPQDownload      = 0x7104,
        VpsxStartPPQDownloadPrinted     = 0x7105,
        VpsxPPMDownload     = 0x7106,
        VpsxPPMDownloadPrinted    = 0x7107,
        VpsxPPMDownloadCancel = 0x7108,
        VpsxStartPPQDownloadCancelled = 0x7109,
        VpsxPPMLocalRelease = 0x710A,

        /// <summary>
        /// Unknown is the highest value in this enum.
        /// </summary>
        Unknown = 0x7FFF,
    }
}
