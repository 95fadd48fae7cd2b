/*
 * Read-only view of a print job that exposes its printer, document, page and copy counts, size,
 * owner, delegate, origin and the actions it allows.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    public interface IJob
    {
        string PrinterName { get; }
        string StatusDescription { get; }
        string Document { get; }
        int Pages { get; }
        int Copies { get; }
        int PagesPrinted { get; }
        /// <summary>
        /// Nullable, so a job may have no submission time.
        /// </summary>
        DateTimeOffset? Submitted { get; }
        long Size { get; }
        string UserName { get; }
        bool IsCancelable { get; }
        bool IsRetryable { get; }
        bool IsDownloadable { get; }
        string Delegate { get; }
        bool IsCurrentUserOwner { get; }
        string GlobalId { get; }
        string Origin { get; }
    }
}
