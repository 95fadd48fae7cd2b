using System.Collections.Generic;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security
{
    /// <summary>
    /// Most OIDC usernames are email addresses which are not acceptable to ServerX, so
    /// this checks for the standard preferred_username and loginid claims. 
    /// </summary>
    public class StandardClaimsLoginIdMethod : ClaimsLoginIdMethod
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StandardClaimsLoginIdMethod(
            PersistentAuthenticationStateProvider persistentAuthenticationStateProvider,
            IUserInterfaceService userInterface,
            IOptionsMonitor<LoginConfiguration> loginConfig,
            IOptionsMonitor<PrintingConfiguration> printingConfig,
            IAuthenticationService authService,
            ILogger<ClaimsLoginIdMethod> logger)
            : base(persistentAuthenticationStateProvider, userInterface, loginConfig, printingConfig, authService, logger)
        {
        }
        
        /// <inheritdoc />
        protected override IEnumerable<string> GetClaimsToCheck(Dictionary<string, string> config) =>
            new[] { "preferred_username", "http://www.talmevio.com/schema/claims/loginid", };
    }
}
