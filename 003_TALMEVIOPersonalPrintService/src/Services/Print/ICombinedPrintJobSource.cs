/*
 * Gathers jobs for one local VPSX printer into a CombinedPrintJobResult. Callers give the printer,
 * its IPP URI and a paging mask for the print server query.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public interface ICombinedPrintJobSource
    {
        /// <summary>
        /// processJobsFunc is an async callback that receives a List&lt;IJob&gt;. remoteJobsOnly
        /// defaults to false, and the cancellation token is optional.
        /// </summary>
        Task<CombinedPrintJobResult> GetCombinedJobsAsync(
            LocalVpsxPrinter printer,
            string ippUri,
            VpsxPrintJobPagingMask vpsxMask,
            Func<List<IJob>, Task> processJobsFunc,
            bool remoteJobsOnly = false,
            CancellationToken cancellationToken = default);

    }
}
