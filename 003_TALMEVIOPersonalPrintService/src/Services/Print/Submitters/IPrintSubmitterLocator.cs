/*
 * Internal lookup that chooses an IPrintSubmitter, or only its PrintProtocol, for a ManagedJob.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    internal interface IPrintSubmitterLocator
    {
        Task<IPrintSubmitter> GetPrintSubmitterAsync(ManagedJob job);
        Task<PrintProtocol> GetProtocolAsync(ManagedJob job);
    }
}
