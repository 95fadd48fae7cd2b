using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    /// <summary>
    ///     Represents the policy cache
    /// </summary>
    public interface IPolicyCache
    {
        /// <summary>
        ///     Retrieves (and caches if refresh is required) the policy data
        /// </summary>
        /// <param name="forceRefresh">Whether to force a refresh if we're not rule hit</param> 
        /// <returns>The latest policy data</returns>
        Task<PolicyData> GetPolicyDataAsync(bool forceRefresh = false);

        /// <summary>
        ///     Retrieves (and caches if refresh is required) the policy data
        /// </summary>
        /// <param name="forceRefresh">Whether to force a refresh if we're not rule hit</param> 
        /// <returns>The latest printer commands</returns>
        Task<PolicyPrinterCommands?> GetPolicyCommandsAsync(bool forceRefresh = false);
    }
}
