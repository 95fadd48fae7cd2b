/*
 * Fills in a managed job's attributes on the job itself; the task carries no result.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public interface IJobAttributesSource
{
    Task GetJobAttributesAsync(ManagedJob job);
}
