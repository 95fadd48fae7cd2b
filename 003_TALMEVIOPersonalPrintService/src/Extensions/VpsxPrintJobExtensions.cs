/*
 * Cancels a print job through a job source and reports the outcome instead of throwing. An IPP
 * not-found status counts as cancelled. Any other exception is logged and returned, with
 * JobCancelled left false.
 */
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class VpsxPrintJobExtensions
{
    public static async Task<CancelResults> CancelAsync<T>(this VpsxPrintJob job, IPrintServerJobSource jobSource, ILogger<T> logger)
    {
        CancelResults results = default;

        try
        {
            logger.LogTrace("Canceling print job: " + job.IppUri);
            await jobSource.CancelJobAsync(job);
            logger.LogTrace("Print job canceled successfully.");
            results.JobCancelled = true;
        }
        catch (IPPException ippEx) when (ippEx.StatusCode == TALMEVIO.IPP.StatusCode.ClientErrorNotFound)
        {
            logger.LogDebug("Ignoring IPP ClientErrorNotFound code for canceled job (" + job.IppUri + ")");
            results.JobCancelled = true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to cancel print job");
            results.Exception = ex;
        }

        return results;
    }

    /// <summary>
    /// Defaults to JobCancelled false and no exception. Exception is set only on failure, so the
    /// two are never set together.
    /// </summary>
    public struct CancelResults
    {
        public bool JobCancelled;
        public Exception? Exception;
    }
}
