/*
 * Determines who owns a managed print job, returned as a LoginIdResult.
 */
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public interface IPrintJobOwnerProvider
{
    Task<LoginIdResult> GetPrintJobOwnerAsync(ManagedJob job);
}
