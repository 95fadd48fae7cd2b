// Stand-in for the cloud gateway's OpenID Connect authority (what 003's JwtBearer "Gateway" scheme,
// IdentityModel token requests and 012 OidcLogin / IdentityModel.OidcClient call): discovery, jwks,
// authorize (signs in the settings user at once), token (client_credentials, authorization_code with
// PKCE, refresh_token, ppm-user-service-delegate) and userinfo. Tokens are RS256-signed JWTs; a user's
// carry the settings user's gateway rights ("af") when set.
// The Microsoft sign-in stand-in runs one per tenant, with its own issuer and the tenant's apps as clients.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using TALMEVIO.Gateway.API;

namespace TALMEVIO.Stubs.Gateway;

public record StubClient(string ClientId, string ClientSecret, string Kind);

/// <summary>Who a valid access token was issued to.</summary>
public record TokenSubject(string Subject, string ClientId, string Scope, bool IsUser);

public class OidcAuthority
{
    private readonly RSA _key = RSA.Create(2048);
    private readonly string _keyId = Guid.NewGuid().ToString("N");
    private readonly ConcurrentDictionary<string, StubClient> _clients = new();
    private readonly ConcurrentDictionary<string, (StubClient Client, string? RedirectUri, string? Nonce, string? Challenge, string? Method, string Scope, DateTimeOffset Expires)> _codes = new();
    private readonly ConcurrentDictionary<string, (string ClientId, TokenSubject Subject)> _refreshTokens = new();
    private readonly StubSettings _settings;
    private readonly bool _gateway;

    public OidcAuthority(StubSettings settings)
        : this(settings, string.IsNullOrEmpty(settings.Gateway.Issuer)
            ? $"{(settings.Gateway.Https ? "https" : "http")}://127.0.0.1:{settings.Gateway.Port}"
            : settings.Gateway.Issuer.ToLowerInvariant(),
            settings.Gateway.Clients.Select(c => new StubClient(c.ClientId, c.ClientSecret, "configured")))
    {
        _gateway = true;
    }

    /// <summary>An authority of another server: its issuer and clients (an empty secret is a public client).</summary>
    public OidcAuthority(StubSettings settings, string issuer, IEnumerable<StubClient> clients)
    {
        _settings = settings;
        Issuer = issuer;
        foreach (var c in clients)
        {
            AddClient(c);
        }
    }

    /// <summary>Equals the program's lower-cased GatewayUrl, which its JwtBearer uses as Authority and ValidIssuer.</summary>
    public string Issuer { get; }

    /// <summary>The audience the program's JwtBearer expects: authority + "/resources".</summary>
    public string Audience => Issuer.TrimEnd('/') + "/resources";

    private string Url(string path) => Issuer.TrimEnd('/') + path;

    public void AddClient(StubClient client) => _clients[client.ClientId] = client;

    public void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("/.well-known/openid-configuration", () =>
        {
            var discovery = new JsonObject
            {
                ["issuer"] = Issuer,
                ["jwks_uri"] = Url("/.well-known/openid-configuration/jwks"),
                ["authorization_endpoint"] = Url("/connect/authorize"),
                ["token_endpoint"] = Url("/connect/token"),
                ["userinfo_endpoint"] = Url("/connect/userinfo"),
                ["end_session_endpoint"] = Url("/connect/endsession"),
                ["response_types_supported"] = new JsonArray("code"),
                ["grant_types_supported"] = new JsonArray("authorization_code", "client_credentials", "refresh_token", "ppm-user-service-delegate"),
                ["subject_types_supported"] = new JsonArray("public"),
                ["id_token_signing_alg_values_supported"] = new JsonArray("RS256"),
                ["code_challenge_methods_supported"] = new JsonArray("plain", "S256"),
                ["token_endpoint_auth_methods_supported"] = new JsonArray("client_secret_basic", "client_secret_post")
            };
            if (_gateway)
            {
                discovery["allow_lrspdm"] = _settings.Gateway.AllowCustomRedirect;
                // The gateway API entries the service reads: where a PPM service registers.
                discovery["api"] = new JsonObject { ["ppm_client_registration"] = Url(GatewayRoutes.PpmSystemService) };
            }
            return Results.Json(discovery);
        });

        app.MapGet("/.well-known/openid-configuration/jwks", () =>
        {
            var p = _key.ExportParameters(false);
            return Results.Json(new JsonObject
            {
                ["keys"] = new JsonArray(new JsonObject
                {
                    ["kty"] = "RSA",
                    ["use"] = "sig",
                    ["kid"] = _keyId,
                    ["alg"] = "RS256",
                    ["n"] = B64Url(p.Modulus!),
                    ["e"] = B64Url(p.Exponent!)
                })
            });
        });

        app.MapGet("/connect/authorize", Authorize);
        app.MapPost("/connect/token", TokenAsync);
        app.MapGet("/connect/userinfo", UserInfo);
        app.MapPost("/connect/userinfo", UserInfo);
        app.MapGet("/connect/endsession", (string? post_logout_redirect_uri) =>
            string.IsNullOrEmpty(post_logout_redirect_uri) ? Results.Ok() : Results.Redirect(post_logout_redirect_uri));
    }

    /// <summary>
    /// The settings user is signed in without a form: the browser is sent straight back to the
    /// redirect URI (without one, to the companion's CustomRedirectUri) with a one-time code bound
    /// to the PKCE challenge and nonce.
    /// </summary>
    private IResult Authorize(HttpRequest request)
    {
        var q = request.Query;
        string? Get(string k) => q.TryGetValue(k, out var v) ? v.ToString() : null;
        var redirectUri = Get("redirect_uri");
        if (!_clients.TryGetValue(Get("client_id") ?? "", out var client))
        {
            return Results.BadRequest(new { error = "invalid_client" });
        }
        var back = string.IsNullOrEmpty(redirectUri) ? _settings.CustomRedirectUri : redirectUri;
        var state = Get("state");
        string Back(string query) => back + (back.Contains('?') ? "&" : "?") + query
            + (state != null ? "&state=" + Uri.EscapeDataString(state) : "");
        if (Get("response_type") != "code")
        {
            return Results.Redirect(Back("error=unsupported_response_type"));
        }
        var code = NewHandle();
        var scope = Get("scope") ?? "openid";
        _codes[code] = (client, redirectUri, Get("nonce"), Get("code_challenge"), Get("code_challenge_method") ?? "plain", scope, DateTimeOffset.UtcNow.AddMinutes(5));
        return Results.Redirect(Back($"code={code}&scope={Uri.EscapeDataString(scope)}&iss={Uri.EscapeDataString(Issuer)}"));
    }

    private async Task<IResult> TokenAsync(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        string? Get(string k) => form.TryGetValue(k, out var v) ? v.ToString() : null;

        // client_secret_basic (form-url-encoded id and secret, RFC 6749 2.3.1) or client_secret_post.
        string? clientId = Get("client_id"), secret = Get("client_secret");
        var auth = request.Headers.Authorization.ToString();
        if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..].Trim())).Split(':', 2);
            clientId = Uri.UnescapeDataString(pair[0].Replace('+', ' '));
            secret = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : null;
        }
        if (clientId == null || !_clients.TryGetValue(clientId, out var client) || client.ClientSecret != (secret ?? ""))
        {
            return Error("invalid_client");
        }

        var user = _settings.User.LoginId;
        switch (Get("grant_type"))
        {
            case "client_credentials":
                return Tokens(client, new TokenSubject(client.ClientId, client.ClientId, Get("scope") ?? "", false), null, refresh: false);

            case "authorization_code":
            {
                // The redirect URI must be the authorize request's, when that request had one (RFC 6749 4.1.3).
                if (!_codes.TryRemove(Get("code") ?? "", out var grant) || grant.Expires < DateTimeOffset.UtcNow
                    || grant.Client.ClientId != client.ClientId || (grant.RedirectUri != null && grant.RedirectUri != Get("redirect_uri")))
                {
                    return Error("invalid_grant");
                }
                if (grant.Challenge != null)
                {
                    var verifier = Get("code_verifier") ?? "";
                    var expected = grant.Method == "S256" ? B64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier;
                    if (expected != grant.Challenge)
                    {
                        return Error("invalid_grant");
                    }
                }
                return Tokens(client, new TokenSubject(user, client.ClientId, grant.Scope, true), grant.Nonce, grant.Scope.Split(' ').Contains("offline_access"));
            }

            case "refresh_token":
            {
                if (!_refreshTokens.TryRemove(Get("refresh_token") ?? "", out var rt) || rt.ClientId != client.ClientId)
                {
                    return Error("invalid_grant");
                }
                return Tokens(client, rt.Subject, null, refresh: true);
            }

            case "ppm-user-service-delegate":
            {
                // Exchanges a user's access token for one issued to the calling (user service) client.
                var subject = Validate(Get("token"));
                if (subject == null || !subject.IsUser)
                {
                    return Error("invalid_grant");
                }
                return Tokens(client, subject with { ClientId = client.ClientId }, null, refresh: true);
            }

            default:
                return Error("unsupported_grant_type");
        }
    }

    private IResult UserInfo(HttpRequest request)
    {
        var subject = Authenticate(request);
        if (subject == null || !subject.IsUser)
        {
            return Results.Unauthorized();
        }
        var u = _settings.User;
        return Results.Json(new JsonObject
        {
            ["sub"] = subject.Subject,
            ["name"] = u.DisplayName,
            ["preferred_username"] = u.LoginId,
            ["email"] = u.Email
        });
    }

    private static IResult Error(string error, int status = 400) => Results.Json(new { error }, statusCode: status);

    private IResult Tokens(StubClient client, TokenSubject subject, string? nonce, bool refresh)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var lifetime = _settings.Gateway.TokenLifetimeSeconds;
        var u = _settings.User;
        var access = new JsonObject
        {
            ["iss"] = Issuer,
            ["aud"] = Audience,
            ["sub"] = subject.Subject,
            ["client_id"] = subject.ClientId,
            ["scope"] = subject.Scope,
            ["iat"] = now,
            ["nbf"] = now,
            ["exp"] = now + lifetime,
            ["jti"] = NewHandle()
        };
        if (subject.IsUser)
        {
            access["name"] = u.DisplayName;
            access["preferred_username"] = u.LoginId;
            access["email"] = u.Email;
            AddFlags(access);
        }
        var result = new JsonObject
        {
            ["access_token"] = Sign(access),
            ["token_type"] = "Bearer",
            ["expires_in"] = lifetime,
            ["scope"] = subject.Scope
        };
        if (subject.IsUser && subject.Scope.Split(' ').Contains("openid"))
        {
            var id = new JsonObject
            {
                ["iss"] = Issuer,
                ["aud"] = client.ClientId,
                ["sub"] = subject.Subject,
                ["iat"] = now,
                ["nbf"] = now,
                ["exp"] = now + lifetime,
                ["auth_time"] = now,
                ["name"] = u.DisplayName,
                ["preferred_username"] = u.LoginId,
                ["email"] = u.Email
            };
            if (nonce != null)
            {
                id["nonce"] = nonce;
            }
            AddFlags(id);
            result["id_token"] = Sign(id);
        }
        if (refresh)
        {
            var rt = NewHandle();
            _refreshTokens[rt] = (client.ClientId, subject);
            result["refresh_token"] = rt;
        }
        return Results.Json(result);
    }

    /// <summary>The settings user's gateway rights, as the "af" claim the program reads (GatewayClaimTypes.AuthenticationFlags).</summary>
    private void AddFlags(JsonObject claims)
    {
        if (!string.IsNullOrEmpty(_settings.User.AuthorizationFlags))
        {
            claims[GatewayClaimTypes.AuthenticationFlags] = _settings.User.AuthorizationFlags;
        }
    }

    public string Sign(JsonObject payload)
    {
        var header = new JsonObject { ["alg"] = "RS256", ["kid"] = _keyId, ["typ"] = "JWT" };
        var signingInput = B64Url(Encoding.UTF8.GetBytes(header.ToJsonString())) + "." + B64Url(Encoding.UTF8.GetBytes(payload.ToJsonString()));
        var signature = _key.SignData(Encoding.ASCII.GetBytes(signingInput), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return signingInput + "." + B64Url(signature);
    }

    /// <summary>Checks signature, issuer, audience and lifetime of one of this authority's access tokens.</summary>
    public TokenSubject? Validate(string? token)
    {
        var parts = token?.Split('.');
        if (parts is not { Length: 3 })
        {
            return null;
        }
        try
        {
            if (!_key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), FromB64Url(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            {
                return null;
            }
            var claims = JsonNode.Parse(FromB64Url(parts[1]))!.AsObject();
            if ((string?)claims["iss"] != Issuer || (string?)claims["aud"] != Audience
                || (long?)claims["exp"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                return null;
            }
            var sub = (string)claims["sub"]!;
            var clientId = (string)claims["client_id"]!;
            return new TokenSubject(sub, clientId, (string?)claims["scope"] ?? "", sub != clientId);
        }
        catch (Exception ex) when (ex is FormatException or JsonException or InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>The bearer token of a request (header, or access_token query for the SignalR hub).</summary>
    public TokenSubject? Authenticate(HttpRequest request)
    {
        var auth = request.Headers.Authorization.ToString();
        var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : request.Query["access_token"].ToString();
        return Validate(token);
    }

    private static string NewHandle() => B64Url(RandomNumberGenerator.GetBytes(32));

    private static string B64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] FromB64Url(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
    }
}
