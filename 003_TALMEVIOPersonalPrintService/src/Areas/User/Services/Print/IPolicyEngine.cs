/*
 * Applies policy rules to a managed job, acting on the job since nothing is returned.
 */
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
public interface IPolicyEngine
{
    Task ApplyPolicyRulesAsync(ManagedJob job);     
}
