/*
 * Picks a login ID by trying each configured login-ID method in turn and returning the first
 * result that succeeds or is canceled, tagged with the method entry that produced it. Each entry
 * is resolved to an instance through the injected factory. An entry is skipped when the action
 * needs remote authentication and the instance is not remotely authenticated. With allowRetry set,
 * methods whose first result allowed a retry are called again with isRetry true, in their original
 * order. If nothing succeeds, the last result obtained is returned.
 */
using System.Collections.Generic;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security
{
    /// <summary>
    /// Default implementation using configuration and auth methods
    /// </summary>
    public class LoginIdProvider : ILoginIdProvider
    {
        private readonly IOptionsMonitor<LoginConfiguration> _config;
        private readonly Func<LoginIdMethodType, ILoginIdMethod> _methodFunc;
        private readonly ILogger<LoginIdProvider> _logger;

        public LoginIdProvider(IOptionsMonitor<LoginConfiguration> config, Func<LoginIdMethodType, ILoginIdMethod> methodFunc, ILogger<LoginIdProvider> logger)
        {
            _config = config;
            _methodFunc = methodFunc;
            _logger = logger;
        }
        
        /// <inheritdoc />
        public async Task<LoginIdResult> GetLoginIdResultAsync(ActionRequiringRemoteAuth action, bool allowRetry = false)
        {
            // Falls back to a default configuration when the monitor has no current value, and
            // reads CurrentValue once so the whole call uses one method list.
            var config = _config.CurrentValue ?? new LoginConfiguration();
            
            // Starts as an empty result, so the caller still gets a non-success value when no
            // method runs at all, for example with an empty method list.
            LoginIdResult result = new LoginIdResult();
            var retryable = new List<LoginIdMethod>();
            
            foreach (var method in config.LoginIdMethods)
            {
                var instance = _methodFunc(method.Method);
                
                if (!config.IsRemoteAuthRequired(action) || instance.IsRemotelyAuthenticated)
                {
                    result = await instance.GetLoginIdAsync(action, method.Config, false);

                    if (result.IsSuccess || result.IsCanceled)
                    {
                        result.Method = method;
                        return result;
                    }

                    if (allowRetry && result.CanRetry)
                    {
                        retryable.Add(method);
                    }
                }
            }

            // This log entry is written whenever allowRetry is set, even when no method asked for
            // a retry.
            if (allowRetry)
            {
                _logger.LogInformation("Retrying login ID determination after initial failed attempts");
                foreach (var method in retryable)
                {
                    var instance = _methodFunc(method.Method);
                    
                    result = await instance.GetLoginIdAsync(action, method.Config, true);
                    if (result.IsSuccess || result.IsCanceled)
                    {
                        result.Method = method;
                        return result;
                    }
                }
            }
            
            return result;
        }
    }
}
