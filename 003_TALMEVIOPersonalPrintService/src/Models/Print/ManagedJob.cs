using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Sockets;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Models.Notifications;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PDL;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using TALMEVIO.Policy;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    /// <summary>
    /// Job held by the print service between spooling and release, extending the shared job
    /// metadata with its files, target printer, status, timing, policy and retry state.
    /// </summary>
    public class ManagedJob : JobMetadata
    {
        #region Constants

        internal const String StatusMessageSpooling = "Spooling";

        internal const String StatusMessageSubmitting = "Submitting";

        internal const String StatusMessageCanceled = "Canceled";

        internal const String StatusMessageRetrying = "Retrying";

        internal const String StatusMessageFailedToPrepare = "Failed to prepare print job";

        internal const String StatusMessageFailedToSubmit = "Error submitting print job";

        internal const String StatusMessageWaitingUserInput = "Waiting for user input";

        internal const String StatusMessageDeliveredToServer = "Delivered to print server";

        internal const String StatusMessageDeliveredToPrinter = "Delivered to printer";

        internal const String StatusMessageErrorCommunicatingWithPrinter = "Error communicating with printer";

        internal const String StatusMessageErrorCommunicatingWithServer = "Error communicating with print server";

        internal const String StatusMessageErrorReadingDataFile = "Error reading print data file";

        internal const String StatusMessageErrorPrinterConnectionTimedOut = "Connection to printer timed out";

        internal const String StatusMessageInvalidPrintArgument = "Invalid print argument";

        internal const String StatusMessageIppsNotSupported = "Print server does not support IPPS";

        internal const String StatusMessageAlreadyProcessing = "Already processing";

        internal const String StatusMessagePrinterReturnedError = "Printer returned error";

        internal const String StatusMessagePrintServerReturnedError = "Print server returned error";

        internal const String StatusMessagePrinterStopped = "Printer stopped";

        internal const String StatusMessageOutOfPaper = "Out of paper";

        internal const String StatusMessagePaperJam = "Paper jam";

        internal const String StatusMessageOutOfInkToner = "Out of ink/toner";

        internal const String StatusMessageTrayMissing = "Tray missing";

        internal const String StatusMessageOutputTrayFull = "Output tray full";

        internal const String StatusMessageDiskFull = "Disk full";

        internal const String StatusMessageNotAcceptingJobs = "Not accepting jobs";

        internal const String StatusMessageTooHot = "Too hot";

        internal const String StatusMessageCoverOpen = "Cover open";

        internal const String StatusMessagePrinterBusy = "Printer busy";

        #endregion // Constants

        /// <summary>
        /// Starts as an empty printer, so GetTargetIppUrl and the TCP family helpers can read
        /// Printer without a null check unless a caller assigns null.
        /// </summary>
        public ManagedPrinter Printer { get; set; } = new();

        public ManagedJobId Id { get; set; }

        public Int32 IppId { get; set; }

        [FileName]
        public String Infile { get; set; }

        [FileName]
        public String InfileCopy { get; set; }

        [FileName]
        public String AttrFile { get; set; }

        [FileName]
        public String TempFile { get; set; }

        public Boolean IsCanceled { get; set; }

        public Boolean IsDelivered { get; set; }

        public UInt32 OSJobId { get; set; }

        [PrinterUri]
        public String SelectedTargetPrinter { get; set; }

        public String SessionId { get; set; }

        public List<UserDelegateEntry> Delegates { get; set; } = [];

        public Boolean ExistsInSpooler { get; set; }

        public PrintJobStatus Status { get; set; }

        /// <summary>
        /// Short human-readable status message (space-constrained, e.g. printer panel display)
        /// </summary>
        public String StatusMessage { get; set; }

        /// <summary>
        /// Detailed/verbose human-readable status message
        /// </summary>
        public String ExtendedStatusMessage { get; set; }

        public String Origin { get; set; }

        public DateTimeOffset CreationTime { get; set; }

        public DateTimeOffset? ProcessingTime { get; set; }

        public DateTimeOffset? CompletedTime { get; set; }

        public DateTimeOffset? ExpirationTime { get; set; }

        public Int64 BytesProcessed { get; set; }

        public Int32 PagesCompleted { get; set; }

        public Int32 TotalPagesCompleted { get; set; }

        public PolicyAppliedRules PolicyAppliedRules { get; set; }

        public PolicyConsumableCosts ConsumableCosts { get; set; }

        public PolicyPaperSizeCosts PaperSizeCosts { get; set; }

        public String CostCurrency { get; set; }

        public PDLMetadata PDLMetadata { get; set; }

        /// <summary>
        /// Copied into a new dictionary by CloneForDirectSecureRelease, so edits to a clone's
        /// attributes leave this job's dictionary alone.
        /// </summary>
        public Dictionary<String, String> VpsxAttributes { get; set; }

        [Unrestricted("VPSX determines what a valid GlobalId can contain")]
        public String GlobalId { get; set; }

        public Boolean IsGatewayDsr { get; set; }

        [EnumDataType(typeof(NotificationServiceTransport))]
        public String NotificationMethod { get; set; }

        public Int32 RetainTime { get; set; }

        [Unrestricted("There are no constraints on the value of Owner")]
        public String Owner { get; set; }

        public Boolean IsPrintReady { get; set; }

        /// <summary>
        /// This flag and the four below it are not written by System.Text.Json, so they come back
        /// false after a round trip and must be set again.
        /// </summary>
        [JsonIgnore]
        public Boolean NeedsPolicyPrompt { get; set; }

        [JsonIgnore]
        public Boolean NeedsDelegatePrompt { get; set; }

        [JsonIgnore]
        public Boolean IsInAutoRetry { get; set; }

        [JsonIgnore]
        public Boolean IsInErrorPopupRetry { get; set; }

        [JsonIgnore]
        public Boolean NeedsErrorPopup { get; set; }

        /// <summary>
        /// Unlike the retry and popup flags above it, this count is serialized, so it survives a
        /// save and reload.
        /// </summary>
        public Int32 ErrorPopupCount { get; set; }

        public ManagedJob()
        {
            Infile = String.Empty;
            AttrFile = String.Empty;
            TempFile = null;
            IsCanceled = false;
            IsDelivered = false;
            OSJobId = 0;
            SelectedTargetPrinter = null;
            SessionId = String.Empty;
            // A new job is assumed to be in the spooler until told otherwise; the status starts as
            // Unknown and the messages start empty, not null.
            ExistsInSpooler = true;
            Status = PrintJobStatus.Unknown;
            StatusMessage = String.Empty;
            ExtendedStatusMessage = String.Empty;
        }

        /// <summary>
        /// Builds a new paused job for direct secure release. Ids, files, delegates, session,
        /// owner, costs and policy results are not copied, and only the attribute dictionary is a
        /// fresh copy. Printer, Document and PDLMetadata are shared with this job.
        /// </summary>
        public ManagedJob CloneForDirectSecureRelease()
        {
            // Throws NullReferenceException if Id or Id.PrinterId is null.
            return new ManagedJob()
            {
                Id = new ManagedJobId(Id.PrinterId.Bucket, Id.PrinterId.PrinterName, Id.JobId),
                Printer = Printer, // DSR is already on v4 so we won't retry like LD
                PrinterName = PrinterName,
                CreationTime = CreationTime,
                Document = Document,
                Copies = Copies,
                Pages = Pages,
                IsColor = IsColor,
                IsDuplex = IsDuplex,
                PaperSize = PaperSize,
                FileSize = FileSize,
                VpsxAttributes = VpsxAttributes == null ? null : new Dictionary<String, String>(VpsxAttributes),
                PDLMetadata = PDLMetadata,
                IsEconomode = IsEconomode,
                IsGatewayDsr = true, // DSR jobs must always be Gateway jobs
                NotificationMethod = NotificationMethod,
                ExpirationTime = ExpirationTime,
                Status = PrintJobStatus.Paused,
                StatusMessage = "Waiting",
                RetainTime = RetainTime,
            };
        }

        /// <summary>
        /// Determines the IPP URL for this printer connection.
        /// </summary>
        /// <returns>
        /// The configured IPP URL for the Print Service's connection to this printer.
        /// </returns>
        /// <remarks>
        /// We need to targeet whatever VPSX Server we're connected to, which is in
        /// <see cref="SelectedTargetPrinter" />. If this variable hasn't been set,
        /// we allow it to default to whatever value is inside <see cref="Printer" />.
        /// </remarks>
        public String GetTargetIppUrl()
        {
            // An empty string is treated like null here, so either one falls back to the printer's
            // own URL.
            if (!String.IsNullOrEmpty(SelectedTargetPrinter)) {
                return SelectedTargetPrinter;
            }
            // May return null when the printer has no URL, and GetTargetPrinterName would then
            // throw.
            return Printer.VpsxIppUrl;
        }

        /// <summary>
        /// Returns the printer name segment from a managed printer connection URL.
        /// </summary>
        /// <returns>
        /// The final path segment from the target IPP URL, or
        /// the whole URL if no separator is found.
        /// </returns>
        public String GetTargetPrinterName()
        {
            var url = GetTargetIppUrl();
            var slash = url.LastIndexOf('/');
            if (slash != -1)
                return url.Substring(slash + 1);
            return url;
        }

        /// <summary>
        /// Joins the two with a colon, so "P1" and job 42 give "P1:42". A printer name that itself
        /// holds a colon makes the result ambiguous.
        /// </summary>
        public static String FormatUID(String printer, UInt32 jobId)
        {
            return $"{printer}:{jobId}";
        }

        /// <summary>
        /// Determines the TCP address family to use when connecting to this job's printer.
        /// </summary>
        /// <returns>The address family spoken by the printer connection queue.</returns>
        public AddressFamily GetPrinterTcpFamily()
        {
            return ParseAddressFamily(Printer.PrinterTcpFamily);
        }

        /// <summary>
        /// Determines the TCP address family to use when connecting to this job's VPSX host.
        /// </summary>
        /// <returns>The address family spoken by the VPSX host connection queue.</returns>
        public AddressFamily GetVpsxTcpFamily()
        {
            return ParseAddressFamily(Printer.VpsxTcpFamily);
        }

        internal static AddressFamily ParseAddressFamily(String family)
        {
            // The value is trimmed and upper-cased first, so " ipv6 " and "af_inet6" match too. A
            // null value takes the default branch.
            switch (family?.Trim().ToUpperInvariant())
            {
                case "AF_INET6":
                // "23" and "0" are matched as the numeric codes that AddressFamily uses for
                // InterNetworkV6 and Unspecified.
                case "23":
                case "IPV6":
                    return AddressFamily.InterNetworkV6;
                case "AF_UNSPEC":
                case "0":
                    return AddressFamily.Unspecified;
                default:
                    // Null, empty or any unknown text falls back to IPv4.
                    return AddressFamily.InterNetwork;
            }
        }
    }

    /// <summary>
    /// Identifies a job by bucket, printer and job id. Equality and hashing work on the text form
    /// without regard to case.
    /// </summary>
    public class ManagedJobId
    {
        public String JobId { get; set; }

        public ManagedPrinterId PrinterId { get; set; }

        public ManagedJobId() { /* just to make JSON deserialization happy */ }

        public ManagedJobId(String bucket, String printer, String jobid)
        {
            PrinterId = new ManagedPrinterId(bucket, printer);
            JobId = jobid;
        }

        /// <summary>
        /// Does this ManagedJobId have logically valid bucket and printer names?
        /// </summary>
        /// <remarks>
        /// Note that this does *not* check whether the printer and bucket actually exist.
        /// It is merely a quick check to ensure nothing is null or empty.
        /// </remarks>
        public Boolean IsValid()
        {
            // PrinterId is only null-checked once; if it is null, the Bucket test fails first, so
            // PrinterName is never read.
            return (!String.IsNullOrEmpty(JobId)
                && !String.IsNullOrEmpty(PrinterId?.Bucket)
                && !String.IsNullOrEmpty(PrinterId.PrinterName));
        }

        public override String ToString()
        {
            return $"{PrinterId}/{JobId}";
        }

        public override Int32 GetHashCode()
        {
            // The hash is taken on the lower-cased text so it stays consistent with the
            // case-insensitive Equals below.
            return ToString().ToLowerInvariant().GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            return (obj is ManagedJobId rhs
                && ToString().Equals(rhs.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Converts a job ID to a relative URI path of the format: bucket/printer/jobid
        /// </summary>
        public String GetRelativeUriPath()
        {
            return $"{PrinterId.GetRelativeUriPath()}/{JobId}";
        }

        /// <summary>
        /// Convert a local URI to a ManagedJobId.
        /// </summary>
        public static Boolean TryCreateFromLocalUri(String uri, out ManagedJobId id)
        {
            id = null;
            if (String.IsNullOrEmpty(uri)) {
                return false;
            }

            // A relative path parses here, unlike in the printer-id parser, which needs an
            // absolute URI, but it has no segments and is then rejected.
            return Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var unescaped)
                && TryCreateFromLocalUri(unescaped, out id);
        }

        public static Boolean TryCreateFromLocalUri(Uri uri, out ManagedJobId id)
        {
            // Protect against null segments
            if (uri == null || !uri.IsAbsoluteUri || uri.Segments == null) {
                id = null;
                return false;
            }

            var segments = uri.Segments;
            // Needs the root "/" plus bucket, printer and job segments; for "/b/p/7" that is "/",
            // "b/", "p/", "7". Extra leading segments are ignored, and the segments stay
            // URL-escaped.
            if (segments.Length >= 4) {
                id = new ManagedJobId {
                    JobId = segments[segments.Length - 1],    // "jobid" property is appended to end of segments list.
                    PrinterId = new ManagedPrinterId() {
                        Bucket = segments[segments.Length - 3].TrimEnd('/'), // "bucket" segment is third-from-end in the segments list... there's a trailing slash at the end of the segment to discard (using TrimEnd).
                        PrinterName = segments[segments.Length - 2].TrimEnd('/') // "printer name" segment is second-from-end in the segments list.
                    }
                };
                return true;
            }

            id = null;
            return false;
        }
    }

    public class ManagedPrinter
    {
        public ManagedPrinterId Id { get; set; }

        [OSPrinterName]
        public String LocalName { get; set; }

        // On macOS, printer model (name in VPSX list) may not directly map
        // to the local port (e.g. tcp://HostName). Therefore we have to store
        // this extra data. Android was an example of this requirement too.
        public String LocalPortName { get; set; }

        //
        // Exposed External Fields (VPSX API)
        //
        [PrinterUri]
        public String VpsxIppUrl { get; set; }

        [VpsxPrinterName]
        public String VpsxPrinterName { get; set; }
        public String VpsxPrinterLongName { get; set; }
        public String VpsxLocation { get; set; }
        public Boolean EnforcePolicy { get; set; }

        /// <summary>
        /// Controls if LRPP priority prints are to be used.
        /// </summary>
        public Boolean PrinterIsDirect { get; set; }

        public String VpsxCommType { get; set; }
        public Int32 VpsxPort { get; set; }

        /// <summary>
        /// TCP address family reported by VPSX for its return connection to this Print Service.
        /// </summary>
        public String VpsxTcpFamily { get; set; }
        public String PrinterCommType { get; set; }

        public Boolean IsPersonalQ => "PERSONALQ".Equals(PrinterCommType, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Controls if queue printer can release directly from a printer without LRPP
        /// </summary>
        public Boolean IsDirectSecureRelease { get; set; }

        /// <summary>
        /// The underlying OS printer queue's host name (for TCP printers only).
        /// </summary>
        public String PrinterTcpHost { get; set; }

        public Int32 PrinterTcpPort { get; set; }
        public String PrinterTcpQueue { get; set; }

        /// <summary>
        /// TCP address family reported by VPSX for its connection to this printer queue.
        /// </summary>
        public String PrinterTcpFamily { get; set; }

        public String Driver { get; set; }

        public String DriverOptions { get; set; }

        public Boolean IsManaged { get; set; }

        public String DriverId { get; set; }

        [Uri]
        public String OriginalUri { get; set; }

        public DateTimeOffset? OriginalInstallTime { get; set; }

        public DateTimeOffset? LastUpdateTime { get; set; }

        public DateTimeOffset? LastAttemptedUpdateTime { get; set; }

        public String Creator { get; set; }

        public Boolean IsPeerVerificationEnabled { get; set; }

        /// <summary>
        /// Controls if this printer can release jobs locally.
        /// </summary>
        public Boolean IsLocalDeliveryDisabled { get; set; }

        public Boolean CheckStatusBeforePrinting { get; set; }

        public Int32 ZplCommandChar { get; set; }

        public Boolean IsSnmpEnabled { get; set; }

        public SNMP.Config.VpsxSnmpConfig? SnmpConfig { get; set; }

        [Unrestricted("There are no constraints on the value of Secrets")]
        public String Secrets { get; set; }

        /// <summary>
        /// With a uri, the id is rebuilt from that uri's host and the VPSX printer name, and the
        /// IPP URL is replaced. Secrets is not copied, and only SnmpConfig is deep-copied.
        /// </summary>
        public ManagedPrinter Clone(Uri uri = null)
        {
            var clone = new ManagedPrinter() {
                Id = uri == null ? Id : new ManagedPrinterId(uri.Host, VpsxPrinterName),
                LocalName = LocalName,
                LocalPortName = LocalPortName,
                VpsxIppUrl = uri == null ? VpsxIppUrl : uri.ToString(),
                VpsxPrinterName = VpsxPrinterName,
                VpsxPrinterLongName = VpsxPrinterLongName,
                VpsxLocation = VpsxLocation,
                EnforcePolicy = EnforcePolicy,
                PrinterIsDirect = PrinterIsDirect,
                VpsxCommType = VpsxCommType,
                VpsxPort = VpsxPort,
                VpsxTcpFamily = VpsxTcpFamily,
                PrinterCommType = PrinterCommType,
                IsDirectSecureRelease = IsDirectSecureRelease,
                PrinterTcpHost = PrinterTcpHost,
                PrinterTcpPort = PrinterTcpPort,
                PrinterTcpQueue = PrinterTcpQueue,
                PrinterTcpFamily = PrinterTcpFamily,
                Driver = Driver,
                DriverOptions = DriverOptions,
                IsManaged = IsManaged,
                DriverId = DriverId,
                OriginalUri = OriginalUri,
                OriginalInstallTime = OriginalInstallTime,
                LastUpdateTime = LastUpdateTime,
                LastAttemptedUpdateTime = LastAttemptedUpdateTime,
                Creator = Creator,
                IsPeerVerificationEnabled = IsPeerVerificationEnabled,
                IsLocalDeliveryDisabled = IsLocalDeliveryDisabled,
                CheckStatusBeforePrinting = CheckStatusBeforePrinting,
                ZplCommandChar = ZplCommandChar,
                IsSnmpEnabled = IsSnmpEnabled,
                SnmpConfig = this.SnmpConfig?.Clone()
            };

            return clone;
        }
    }

    static class ManagedPrinterExtensions
    {
        /// <summary>
        /// Clones the contents of the SNMP configuration
        /// </summary>
        /// <remarks>
        /// IMPORTANT: If you add any fields to <see cref="SNMP.Config.VpsxSnmpConfig"/>, make sure
        /// that you update this method to properly clone it too!
        /// </remarks>
        public static SNMP.Config.VpsxSnmpConfig? Clone(this SNMP.Config.VpsxSnmpConfig? snmpConfig)
        {
            if(snmpConfig == null) {
                return null;
            }

            var clone = new SNMP.Config.VpsxSnmpConfig() {
                SnmpVersion = snmpConfig.SnmpVersion,
                SnmpCommunity = snmpConfig.SnmpCommunity,
                SnmpReadUser = snmpConfig.SnmpReadUser,
                SnmpAuthType = snmpConfig.SnmpAuthType,
                SnmpAuthProtocol = snmpConfig.SnmpAuthProtocol,
                SnmpAuthPassword = snmpConfig.SnmpAuthPassword,
                SnmpPrivacyType = snmpConfig.SnmpPrivacyType,
                SnmpPrivacyProtocol = snmpConfig.SnmpPrivacyProtocol,
                SnmpPrivacyPassword = snmpConfig.SnmpPrivacyPassword,
                SnmpContext = snmpConfig.SnmpContext,
            };

            return clone;
        }
    }

    /// <summary>
    /// Printer key of bucket and printer name, compared without regard to case through its
    /// "Bucket/PrinterName" text.
    /// </summary>
    public class ManagedPrinterId
    {
        /// <summary>
        /// The VPSX host name or IP address.
        /// </summary>
        public String Bucket { get; set; }

        /// <summary>
        /// The printer instance name.
        /// </summary>
        public String PrinterName { get; set; }

        public ManagedPrinterId() { /* just to make JSON deserialization happy */ }

        public ManagedPrinterId(String bucket, String printer)
        {
            Bucket = bucket;
            PrinterName = printer;
        }

        /// <summary>
        /// Returns the instance, with both the bucket and printer names.
        /// </summary>
        public override String ToString()
        {
            return $"{Bucket}/{PrinterName}";
        }

        public override Int32 GetHashCode()
        {
            return ToString().ToLowerInvariant().GetHashCode();
        }

        public override Boolean Equals(Object obj)
        {
            return (obj is ManagedPrinterId rhs
                && ToString().Equals(rhs.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Converts a printer ID to a relative URI path of the format: Bucket/PrinterName
        /// </summary>
        public String GetRelativeUriPath()
        {
            return $"{Bucket}/{PrinterName}";
        }

        /// <summary>
        /// Convert a local URI to a ManagedPrinterId.
        /// </summary>
        public static Boolean TryCreateFromLocalUri(String uri, out ManagedPrinterId id)
        {
            id = null;
            if (String.IsNullOrEmpty(uri)) {
                return false;
            }

            return Uri.TryCreate(uri, UriKind.Absolute, out var unescaped)
                && TryCreateFromLocalUri(unescaped, out id);
        }

        public static Boolean TryCreateFromLocalUri(Uri uri, out ManagedPrinterId id)
        {
            // Protect agaisnt null segments
            if (uri?.Segments == null) {
                id = null;
                return false;
            }

            var segments = uri.Segments;
            // Needs the root plus bucket and printer segments, as in "/b/p". A trailing slash
            // would make the printer name empty.
            if (segments.Length >= 3) {
                id = new ManagedPrinterId {
                    Bucket = segments[segments.Length - 2].TrimEnd('/'), // "bucket" segment is second-from-end in the segments list... there's a trailing slash at the end of the segment to discard (using TrimEnd).
                    PrinterName = segments[segments.Length - 1]  // "printer name" segment is the last in the segments list.
                };
                return true;
            }

            id = null;
            return false;
        }

        public static Boolean TryCreateFromVpsxUri(String uri, out ManagedPrinterId id)
        {
            id = null;
            if (String.IsNullOrEmpty(uri)) {
                return false;
            }

            return Uri.TryCreate(uri, UriKind.Absolute, out var unescaped)
                && TryCreateFromVpsxUri(unescaped, out id);
        }

        public static Boolean TryCreateFromVpsxUri(Uri uri, out ManagedPrinterId id)
        {
            // Protect agaisnt null segments
            // NOTE: Managed printer IDs when encoded/escaped begin with a leading slash (e.g. http://server:1234/printer_instance_name)
            //       This is included in the segment list, so it's length must be greater than 1 to represent a printer URI
            if (uri.Segments.Length > 1) {
                id = new ManagedPrinterId {
                    Bucket = uri.Host,
                    PrinterName = uri.Segments[^1]
                };
                return true;
            }

            id = null;
            return false;
        }
    }

    public class ManagedPrinterSecrets
    {
        /// <summary>
        /// Skipped only by Newtonsoft.Json; System.Text.Json would still write it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public SNMP.Config.VpsxSnmpConfig? SnmpConfig { get; set; }
        //
        // We probably want other non-SNMP secret/password storage as well, so we should have
        // individual JsonIgnore attributes instead of marking the entire class, so we don't
        // have to later remember to update it everywhere to provide non-serialized counterparts.
        //
    }

    public class PrinterOperationResult
    {
        public Boolean Succeeded { get; set; }
        public String PrinterName { get; set; }
        public String PrinterUrl { get; set; }

        public static PrinterOperationResult Success(String printer, String url = null)
        {
            return new PrinterOperationResult {
                Succeeded = true,
                PrinterName = printer,
                PrinterUrl = url
            };
        }

        public static PrinterOperationResult Fail(String printer, String url = null)
        {
            return new PrinterOperationResult {
                Succeeded = false,
                PrinterName = printer,
                PrinterUrl = url
            };
        }
    }
}
