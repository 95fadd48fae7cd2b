/*
 * The user service's view of the gateway: enablement and URI, login state, discovery, user claims
 * and access tokens, plus managed printers and remote-printer jobs fetched through it. The
 * enablement, URI and broker checks are synchronous, and everything else returns a task.
 */
using TALMEVIO.Gateway.API;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Security;
using IdentityModel.Client;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Serilog;
using System; 
using System.Net.Http;
using System.Net.Http.Json;
using IdentityModel;
using System.Threading.Tasks;




namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public interface IUserServiceGatewayInteraction
{
    bool IsGatewayEnabled();
    Uri GetGatewayUri();

    Task<bool> IsLoggedInAsync();
    Task<DiscoveryDocumentResponse> GetDiscoveryAsync();
    Task<string> GetUserClaimAsync(string claim);
    /// <summary>
    /// All parameters are optional; by default no refresh is forced and no login prompt is allowed.
    /// </summary>
    Task<string> GetAccessTokenAsync(bool forceRefresh = false, TimeSpan? refreshIfExpiresBefore = null, bool allowLoginPrompt = false);
    bool IsPpmBrokerAllowed();
    Task<IEnumerable<ManagedPrinterInstall>> GetManagedPrintersAsync();
    Task<IEnumerable<ManagedJob>> GetJobsForRemotePrinterAsync(string vpsxIppUrl);
} 
