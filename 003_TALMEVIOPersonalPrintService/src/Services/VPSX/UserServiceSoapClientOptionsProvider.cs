using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.VPSX.SOAP;
using TALMEVIO.Logging.Structured;

using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Provides SoapClientOptions for User Service SOAP interactions.
    /// </summary>
    public class UserServiceSoapClientOptionsProvider : ISoapClientOptionsProvider
    {
        private readonly IOptionsMonitor<SoapClientOptions> _optionsMonitor;
        private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;
        private readonly ILogger<UserServiceSoapClientOptionsProvider> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserServiceSoapClientOptionsProvider"/> class.
        /// </summary>
        /// <param name="optionsMonitor">Options monitor for SoapClientOptions.</param>
        /// <param name="authenticationStateProvider">Authentication state provider for handling session faults.</param>
        /// <param name="logger">Instance of <see cref="ILogger{UserServiceSoapClientOptionsProvider}"/>.</param>
        public UserServiceSoapClientOptionsProvider(IOptionsMonitor<SoapClientOptions> optionsMonitor, PersistentAuthenticationStateProvider authenticationStateProvider, ILogger<UserServiceSoapClientOptionsProvider> logger)
        {
            _optionsMonitor = optionsMonitor;
            _authenticationStateProvider = authenticationStateProvider;
            _logger = logger;
        }

        /// <inheritdoc/>
        public Task<SoapClientOptions> GetSoapOptionsAsync()
        {
            // The hook is set on the monitor's current options object itself, so every caller
            // sharing that instance gets the same fault handler.
            SoapClientOptions soapOptions = _optionsMonitor.CurrentValue ?? new SoapClientOptions();
            soapOptions.Events.OnSoapFault = OnSoapFault;
            return Task.FromResult(soapOptions);
        }

        /// <summary>
        /// Called when a SOAP fault is received.
        /// </summary>
        /// <param name="context">Context for the SOAP fault.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task OnSoapFault(SoapFaultContext context)
        {
            // Faults with no text cannot be classified and are ignored.
            if (string.IsNullOrEmpty(context?.FaultString))
            {
                return;
            }

            string lowerFaultString = context.FaultString.ToLowerInvariant();
            // Only session-related faults clear the sign-in, matched as substrings ignoring case;
            // other faults leave the authentication state alone.
            if (lowerFaultString.Contains("error establishing session") || lowerFaultString.Contains("invalid session"))
            {
                _logger.WithProperty("faultString", context.FaultString).LogWarning("Clearing authentication state due to SOAP session fault");
                await _authenticationStateProvider.ClearAuthenticationTicketAsync();
            }
        }
    }
}
