/*
 * One authentication method per app integration type. Each implementation declares the
 * AppIntegrationType it serves, and from an auth context it produces the user-settings update
 * request for that integration. The type property is what lets a caller pick the right method.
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

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

public interface IAppIntegrationAuthMethod
{
    AppIntegrationType AppIntegrationType { get; }
    Task<AppIntegrationUserSettingsUpdateRequest> AuthenticateAsync(AppIntegrationAuthContext context);
}
