/*
 * Delegates for installing a printer from a URL and requesting an escalated local printer
 * deletion, plus the install result codes.
 */
using System.Threading.Tasks;
using TALMEVIO.Migration.WebApi.Models.Deployment;

namespace TALMEVIO.Migration.Agent
{
    public delegate Task<DrvAddPrtResults> PrinterInstaller(string vpsxUrl, bool isDefault);

    public delegate Task<LocalPrinterChange> RequestEscalatedPrinterDeletion(LocalPrinterChange change);

    public enum DrvAddPrtResults
    {
        /// <summary>
        /// Codes run 0 to 5, with UNKNOWN_ERROR pinned at 999.
        /// </summary>
        DRVADDPRT_SUCCESS, DRVADDPRT_NO_SVC, DRVADDPRT_INVALID_ARGUMENTS, DRVADDPRT_SYSTEM_API_FAILED, DRVADDPRT_MONITORING_TIMEDOUT, DRVADDPRT_REQUEST_FAILED, DRVADDPRT_UNKNOWN_ERROR = 999
    }
}
