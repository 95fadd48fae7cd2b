/*
 * Reads pages of print jobs for a printer identified by its IPP URI, shaped by a
 * VpsxPrintJobPagingMask, and cancels a single VpsxPrintJob.
 */
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System.Security.Principal;
using System.Threading;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IPrintServerJobSource
    {
        /// <summary>
        /// Each call returns one VpsxPrintJobPage; the cancellation token is optional.
        /// </summary>
        Task<VpsxPrintJobPage> GetPrintJobsAsync(string printerIppUri, VpsxPrintJobPagingMask mask, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike paging, cancelling a job takes no cancellation token.
        /// </summary>
        Task CancelJobAsync(VpsxPrintJob job);
    }
}
