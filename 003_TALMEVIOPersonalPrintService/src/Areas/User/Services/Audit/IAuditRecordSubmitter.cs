/*
 * Sends an audit record for a managed job; IsEligibleProtocol lets callers check a print protocol
 * first.
 */
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Audit;

public interface IAuditRecordSubmitter
{
    Task SubmitAsync(ManagedJob job);

    bool IsEligibleProtocol(PrintProtocol protocol);
}
