/*
 * Attempts ServerX single sign-on by sending a GET to the given URI, with any existing query
 * replaced by trid=logonv. It then scans the response's Set-Cookie headers. It returns the value
 * of the first cookie whose name ends in ".SID", or null when there is no Set-Cookie header or no
 * matching cookie.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

/// <inheritdoc />
public class ServerXSingleSignOn : IServerXSingleSignOn
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<ServerXSingleSignOn> _logger;

    /// <summary>
    /// Constructor
    /// </summary>
    public ServerXSingleSignOn(HttpClient httpClient, ILogger<ServerXSingleSignOn> logger)
    {
        _httpClient = httpClient;
        _logger = logger;
    }
    
    /// <inheritdoc />
    public async Task<string> AttemptAsync(Uri uri)
    {
        var logon = new UriBuilder(uri)
        {
            Query = "trid=logonv",
        };
            
        using var logContext = _logger.WithProperty("uri", logon.Uri)
            .BeginScope();

        _logger.LogDebug("Submitting single sign-on request");

        using var result = await _httpClient.GetAsync(logon.Uri);

        if (!result.Headers.TryGetValues("Set-Cookie", out var setCookies))
        {
            return null;
        }

        // Each header is cut at the first ';' to drop cookie attributes and then split on '='. For
        // example, "A.SID=abc; path=/" yields abc. A value that itself contains '=' splits into
        // more than two parts and is skipped.
        var cookies = setCookies
            .Select(cookie => cookie.Split(';')[0].Split('='))
            .Where(nameAndValue => nameAndValue.Length == 2 && nameAndValue[0].EndsWith(".SID"))
            .Select(nameAndValue => nameAndValue[1])
            .FirstOrDefault();

        return cookies;
    }
}
