using TALMEVIO.Http;
using TALMEVIO.OIDC.Core.Authentication;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;



namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// An access token retriever implementation intended for client/server printing calls where the client is already
/// authenticated with the same Gateway service and that authentication has been transferred to the system service.
/// </summary>
internal class PassThruAccessTokenProvider : IAccessTokenProvider
{
    private readonly IHttpContextAccessor _contextAccessor;
    
    public PassThruAccessTokenProvider(IHttpContextAccessor contextAccessor)
    {
        _contextAccessor = contextAccessor;
    }
    
    /// <summary>
    /// Reuses the access token of the caller already authenticated under the "Gateway" scheme in
    /// the current request.
    /// </summary>
    public async Task<string?> GetAccessTokenAsync()
    {
        // There is no HttpContext outside a request, so the result there is always null.
        var result = _contextAccessor.HttpContext != null 
            ? await _contextAccessor.HttpContext.AuthenticateAsync("Gateway")
            : null;
        // A failed authentication or a missing token both give null and never an exception.
        return result is { Succeeded: true } ? result.Properties?.GetAccessToken() : null;
    }
}
