using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using IdentityModel;

namespace TALMEVIO.OIDC.Tests;

/// <summary>
/// A minimal OpenID Connect authority on 127.0.0.1: discovery, authorize (redirects with code and
/// state), token (checks code, client secret and the PKCE verifier), jwks (RSA key, RS256 id_token)
/// and userinfo.
/// </summary>
public sealed class LoopbackAuthority : IDisposable
{
    public const string ClientId = "ppm-client";
    public const string ClientSecret = "ppm-secret";
    public const string AccessToken = "access-token-1";
    public const string Subject = "alice";

    private readonly HttpListener _listener = new();
    private readonly RSA _key = RSA.Create(2048);
    private const string Code = "code-1";
    private string? _challenge, _nonce, _redirectUri;

    public string Authority { get; }

    /// <summary>The authorize request's query parameters, as the browser delivered them.</summary>
    public Dictionary<string, string> AuthorizeParameters { get; private set; } = new();

    public LoopbackAuthority()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Authority = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(Authority + "/");
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public void Dispose()
    {
        _listener.Close();
        _key.Dispose();
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { await AnswerAsync(context.Request, context.Response); }
            finally { context.Response.Close(); }
        }
    }

    private async Task AnswerAsync(HttpListenerRequest request, HttpListenerResponse response)
    {
        switch (request.Url!.AbsolutePath)
        {
            case "/.well-known/openid-configuration":
                await WriteJsonAsync(response, new Dictionary<string, object>
                {
                    ["issuer"] = Authority,
                    ["authorization_endpoint"] = Authority + "/authorize",
                    ["token_endpoint"] = Authority + "/token",
                    ["userinfo_endpoint"] = Authority + "/userinfo",
                    ["jwks_uri"] = Authority + "/jwks",
                    ["response_types_supported"] = new[] { "code" },
                    ["subject_types_supported"] = new[] { "public" },
                    ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                    ["code_challenge_methods_supported"] = new[] { "S256" },
                });
                break;
            case "/authorize":
                var query = request.QueryString;
                AuthorizeParameters = query.AllKeys.ToDictionary(k => k!, k => query[k]!);
                (_challenge, _nonce, _redirectUri) = (query["code_challenge"], query["nonce"], query["redirect_uri"]);
                // The test's extra "reply" parameter picks the answer: an error, or no parameters at all.
                var reply = query["reply"] switch
                {
                    "deny" => "?error=access_denied&state=" + Uri.EscapeDataString(query["state"]!),
                    "empty" => "",
                    _ => $"?code={Code}&state={Uri.EscapeDataString(query["state"]!)}",
                };
                response.Redirect(_redirectUri + reply);
                break;
            case "/token":
                var form = await ReadFormAsync(request);
                var challenge = Base64Url.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(form.GetValueOrDefault("code_verifier", ""))));
                if (form.GetValueOrDefault("grant_type") != "authorization_code" || form.GetValueOrDefault("code") != Code
                    || form.GetValueOrDefault("redirect_uri") != _redirectUri || challenge != _challenge
                    || form.GetValueOrDefault("client_id") != ClientId || form.GetValueOrDefault("client_secret") != ClientSecret)
                {
                    response.StatusCode = 400;
                    await WriteJsonAsync(response, new { error = "invalid_grant" });
                    break;
                }
                await WriteJsonAsync(response, new
                {
                    access_token = AccessToken,
                    token_type = "Bearer",
                    expires_in = 3600,
                    id_token = CreateIdToken(),
                });
                break;
            case "/jwks":
                var parameters = _key.ExportParameters(false);
                await WriteJsonAsync(response, new
                {
                    keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = "k1", n = Base64Url.Encode(parameters.Modulus!), e = Base64Url.Encode(parameters.Exponent!) } }
                });
                break;
            case "/userinfo" when request.Headers["Authorization"] == "Bearer " + AccessToken:
                await WriteJsonAsync(response, new { sub = Subject, email = "alice@example.test" });
                break;
            default:
                response.StatusCode = 404;
                break;
        }
    }

    private string CreateIdToken()
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var header = Base64Url.Encode(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = "JWT", kid = "k1" }));
        var payload = Base64Url.Encode(JsonSerializer.SerializeToUtf8Bytes(new
        {
            iss = Authority, aud = ClientId, sub = Subject, nonce = _nonce, iat = now, nbf = now, exp = now + 3600,
        }));
        var signature = _key.SignData(Encoding.ASCII.GetBytes(header + "." + payload), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return $"{header}.{payload}.{Base64Url.Encode(signature)}";
    }

    private static async Task<Dictionary<string, string>> ReadFormAsync(HttpListenerRequest request)
    {
        using var reader = new StreamReader(request.InputStream);
        var body = await reader.ReadToEndAsync();
        return body.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
    }

    private static async Task WriteJsonAsync(HttpListenerResponse response, object value)
    {
        response.ContentType = "application/json";
        await response.OutputStream.WriteAsync(JsonSerializer.SerializeToUtf8Bytes(value));
    }
}
