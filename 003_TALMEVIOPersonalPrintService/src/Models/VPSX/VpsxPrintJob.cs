using TALMEVIO.PersonalPrint.Service.Models.Print;

using GatewayPrintJob = TALMEVIO.Gateway.API.Models.PrintServer.PrintJob;
using IppVpsxJob = TALMEVIO.IPP.VPSX.Job;

namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// A print job held by the print server (VPSX over IPP, or the Gateway), as listed for the
    /// current user.
    /// </summary>
    public class VpsxPrintJob : IJob
    {
        /// <summary>
        /// A job from a VPSX job list; <paramref name="username"/> is the user the list was asked for.
        /// </summary>
        public VpsxPrintJob(IppVpsxJob job, string? username)
        {
            ArgumentNullException.ThrowIfNull(job);

            RemoteIppUri = job.Uri?.ToString();
            IppUri = RemoteIppUri;
            SpoolId = job.Id;
            GlobalId = job.GlobalId;
            StatusDescription = job.Status;
            Document = job.FileName ?? job.JobName ?? job.Title;
            Pages = job.Pages;
            Copies = job.Copies;
            PagesPrinted = job.PrintedPages;
            Size = job.Bytes;
            UserName = job.Owner;
            Host = job.Host;
            DataType = job.DataType;
            Origin = job.Origin;
            Submitted = job.CreationTimestamp;
            PrintStartTimestamp = job.PrintStartTimestamp;
            PrintCompletedTimestamp = job.PrintCompletedTimestamp;
            ErrorTimestamp = job.ErrorTimestamp;
            RemoteJobId = job.RemoteJobId;
            Color = job.Color;
            Duplex = job.Duplex;
            PageSize = job.PageSize;
            Delegate = job.Delegate;
            IsLocalDeliveryAllowed = job.IsLocalDeliveryAllowed;
            PrinterName = GetPrinterName(job.Uri);
            IsCurrentUserOwner = IsOwner(job.Owner, username);
        }

        /// <summary>
        /// A job from the Gateway's job list; <paramref name="loginId"/> is the user it was asked for.
        /// </summary>
        public VpsxPrintJob(GatewayPrintJob job, string? loginId)
        {
            ArgumentNullException.ThrowIfNull(job);

            RemoteIppUri = job.Uri?.ToString();
            IppUri = RemoteIppUri;
            SpoolId = job.Id;
            GlobalId = job.GlobalId;
            StatusDescription = job.Status;
            Document = job.FileName ?? job.JobName ?? job.Title;
            Pages = job.Pages ?? 0;
            Copies = job.Copies ?? 1;
            PagesPrinted = job.PrintedPages ?? 0;
            Size = job.Bytes ?? 0;
            UserName = job.Owner;
            Host = job.Host;
            DataType = job.DataType;
            Origin = job.Origin;
            Submitted = job.CreationTime;
            PrintStartTimestamp = job.PrintStartTime;
            PrintCompletedTimestamp = job.PrintCompletedTime;
            ErrorTimestamp = job.ErrorTime;
            RemoteJobId = job.RemoteJobId;
            Color = job.Color;
            Duplex = job.Duplex;
            PageSize = job.PageSize;
            Delegate = job.Delegate;
            IsLocalDeliveryAllowed = job.IsLocalDeliveryAllowed ?? false;
            PrinterName = GetPrinterName(job.Uri);
            IsCurrentUserOwner = IsOwner(job.Owner, loginId);
        }

        /// <summary>
        /// Where the job is downloaded from: the server's job URI, or the local pull service copy.
        /// </summary>
        public string? IppUri { get; set; }

        /// <summary>
        /// The job's URI on the print server.
        /// </summary>
        public string? RemoteIppUri { get; set; }

        /// <summary>
        /// Job number on the print server.
        /// </summary>
        public int SpoolId { get; set; }

        public string GlobalId { get; set; }

        public string PrinterName { get; set; }

        public string StatusDescription { get; set; }

        public string Document { get; set; }

        public int Pages { get; set; }

        public int Copies { get; set; }

        public int PagesPrinted { get; set; }

        public DateTimeOffset? Submitted { get; set; }

        public long Size { get; set; }

        public string UserName { get; set; }

        public string? Host { get; set; }

        public string? DataType { get; set; }

        public string Origin { get; set; }

        public DateTimeOffset? PrintStartTimestamp { get; set; }

        public DateTimeOffset? PrintCompletedTimestamp { get; set; }

        public DateTimeOffset? ErrorTimestamp { get; set; }

        /// <summary>
        /// Job number at the remote (pull service) queue.
        /// </summary>
        public string? RemoteJobId { get; set; }

        public bool? Color { get; set; }

        public bool? Duplex { get; set; }

        public string? PageSize { get; set; }

        public string Delegate { get; set; }

        public bool IsLocalDeliveryAllowed { get; set; }

        /// <summary>
        /// Every job the print server holds can be cancelled.
        /// </summary>
        public bool IsCancelable => true;

        public bool IsRetryable => false;

        /// <summary>
        /// The job may be printed locally and there is a URI to fetch it from.
        /// </summary>
        public bool IsDownloadable => IsLocalDeliveryAllowed && !string.IsNullOrEmpty(IppUri);

        public bool IsCurrentUserOwner { get; set; }

        /// <summary>
        /// The printer is the segment before the job in the job URI (".../printer/job").
        /// </summary>
        private static string GetPrinterName(Uri? jobUri)
        {
            if (jobUri == null)
            {
                return null;
            }

            var segments = jobUri.AbsolutePath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            return segments.Length switch
            {
                0 => null,
                1 => Uri.UnescapeDataString(segments[0]),
                _ => Uri.UnescapeDataString(segments[^2])
            };
        }

        private static bool IsOwner(string? owner, string? user) =>
            string.IsNullOrEmpty(user) || string.IsNullOrEmpty(owner) || string.Equals(owner, user, StringComparison.OrdinalIgnoreCase);
    }
}
