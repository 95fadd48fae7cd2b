/*
 * Reads and changes a user's app-integration data. It lists current settings, registers an
 * integration by app id with a settings update request, and updates or deletes the integration's
 * user record. Every call takes an optional CancellationToken.
 */
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using Serilog;
using System.Text.Json;
using System.Net.Http.Json;
using System.Web;

using System.Net.Http;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Protocols;
using System.Collections.Generic;
using System.Threading;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

public interface IAppIntegrationsSource
{
    Task<IEnumerable<AppIntegrationUserSettings>> GetAppIntegrationUserSettingsAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The request type is the one IAppIntegrationAuthMethod.AuthenticateAsync returns, so
    /// registration can take an authentication step's output directly.
    /// </summary>
    Task<AppIntegrationUserSettings> RegisterAppIntegrationAsync(string appId, AppIntegrationUserSettingsUpdateRequest request, CancellationToken cancellationToken = default);
    Task<AppIntegrationUser> UpdateAppIntegrationUserAsync(AppIntegrationUser appUser, CancellationToken cancellationToken = default);
    Task<AppIntegrationUser> DeleteAppIntegrationUserAsync(string appId, CancellationToken cancellationToken = default);
}
