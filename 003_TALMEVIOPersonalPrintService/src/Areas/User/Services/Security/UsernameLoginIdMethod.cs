using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security
{
    /// <summary>
    /// Simple implementation that returns the current Windows username
    /// </summary>
    public class UsernameLoginIdMethod : ILoginIdMethod
    {
        /// <inheritdoc />
        public bool IsRemotelyAuthenticated => false;

        /// <inheritdoc />
        public LoginIdMethodType MethodType => LoginIdMethodType.Username;

        /// <inheritdoc />
        public Task<LoginIdResult> GetLoginIdAsync(
            ActionRequiringRemoteAuth action,
            Dictionary<string, string> config,
            bool isRetry) =>
            Task.FromResult(new LoginIdResult
            {
                LoginId = Environment.UserName,
                Method = new LoginIdMethod()
                {
                    Config = config,
                    Method = LoginIdMethodType.Username
                },
            });
    }
}
