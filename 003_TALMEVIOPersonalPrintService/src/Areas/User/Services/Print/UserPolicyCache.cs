using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print
{
    /// <summary>
    /// Holds no policy itself: every call is forwarded to the system service over IPC, so each read
    /// costs a round trip to that process.
    /// </summary>
    public class UserPolicyCache : IPolicyCache
    {
        private readonly ISystemServiceIpc _systemServiceIpc;

        /// <summary>
        /// Initializes a new instance of the UserPolicyCache class.
        /// </summary>
        /// <param name="systemServiceIpc">The interface for communicating with the system service.</param>
        public UserPolicyCache(ISystemServiceIpc systemServiceIpc)
        {
            _systemServiceIpc = systemServiceIpc;
        }

        /// <summary>
        /// Gets the policy data.
        /// </summary>
        /// <param name="forceRefresh"><c>true</c> to force data set expiration and refresh from the redirector; <c>false</c>, otherwise.</param>
        /// <returns>The <see cref="PolicyData"/>, if there is policy data available; <c>null</c>, otherwise.</returns>
        public Task<PolicyData> GetPolicyDataAsync(bool forceRefresh = false)
        {
            // Passing forceRefresh through makes the system service decide whether its data has
            // expired; a null result means no policy is available.
            return _systemServiceIpc.GetPolicyDataAsync(forceRefresh);
        }

        /// <summary>
        /// Gets the policy commands.
        /// </summary>
        /// <param name="forceRefresh"><c>true</c> to force data set expiration and refresh from the redirector; <c>false</c>, otherwise.</param>
        /// <returns>The <see cref="PolicyPrinterCommands"/>, if there is policy data available; <c>null</c>, otherwise.</returns>
        public Task<PolicyPrinterCommands> GetPolicyCommandsAsync(bool forceRefresh = false)
        {
            // Same forwarding as the policy data; a null result means no commands are available.
            return _systemServiceIpc.GetPolicyCommandsAsync(forceRefresh);
        }
    }
}
