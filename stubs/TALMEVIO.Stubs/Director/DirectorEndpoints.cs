// Stand-in for the Director back end (what 003 Areas/User/Services/Director calls: DirectorUriTester,
// ProfileService, PreferencesService, PullPrintDelegateService, UserService, AddressBookService). JSON
// documents per user in memory; POST api/authenticate checks the settings user and returns a signed token.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using TALMEVIO.Stubs.Gateway;

namespace TALMEVIO.Stubs.Director;

public class DirectorEndpoints(StubSettings settings, OidcAuthority signer)
{
    /// <summary>AuthenticationFailureReason.CredentialsValidationFailed, as the enum's number.</summary>
    private const int CredentialsValidationFailed = 0;

    private readonly ConcurrentDictionary<string, string> _tokens = new();
    private readonly ConcurrentDictionary<string, JsonObject> _preferences = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<JsonObject> _delegates = new();
    private readonly List<JsonObject> _addressBook = new();
    private JsonObject _pullPrintPreference = new() { ["isAllowed"] = true, ["delegateMode"] = 0, ["expirationMode"] = 0, ["expirationDurationType"] = 0, ["expirationDuration"] = 7 };
    private long _nextId;

    private string BaseUrl => $"http://127.0.0.1:{settings.Director.Port}";

    private JsonObject UserJson(string loginId) => loginId.Equals(settings.User.LoginId, StringComparison.OrdinalIgnoreCase)
        ? new JsonObject { ["loginId"] = settings.User.LoginId, ["displayName"] = settings.User.DisplayName, ["email"] = settings.User.Email }
        : new JsonObject { ["loginId"] = loginId, ["displayName"] = loginId, ["email"] = null };

    /// <summary>Token of a signed-in user (Bearer header), or null.</summary>
    private string? UserOf(HttpRequest request)
    {
        var auth = request.Headers.Authorization.ToString();
        var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : null;
        return token != null && _tokens.TryGetValue(token, out var user) ? user : null;
    }

    public void Map(IEndpointRouteBuilder app)
    {
        app.MapPost("/api/authenticate", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var user = settings.User;
            if (!user.LoginId.Equals(form["username"].ToString(), StringComparison.OrdinalIgnoreCase) || form["password"] != user.Password)
            {
                return Results.Json(new JsonObject { ["token"] = null, ["reason"] = CredentialsValidationFailed });
            }
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var token = signer.Sign(new JsonObject
            {
                ["iss"] = BaseUrl,
                ["aud"] = BaseUrl,
                ["sub"] = user.LoginId,
                ["preferred_username"] = user.LoginId,
                ["name"] = user.DisplayName,
                ["email"] = user.Email,
                ["iat"] = now,
                ["nbf"] = now,
                ["exp"] = now + settings.Gateway.TokenLifetimeSeconds
            });
            _tokens[token] = user.LoginId;
            return Results.Json(new JsonObject { ["token"] = token });
        });

        var api = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) =>
        {
            var user = UserOf(ctx.HttpContext.Request);
            if (user == null)
            {
                return Results.Unauthorized();
            }
            ctx.HttpContext.Items["user"] = user;
            return await next(ctx);
        });

        api.MapGet("/profile", (HttpContext ctx) =>
        {
            var user = (string)ctx.Items["user"]!;
            lock (_delegates)
            {
                return Results.Json(new JsonObject
                {
                    ["user"] = UserJson(user),
                    ["isAnyLangAllowed"] = true,
                    ["generalPreferences"] = Preference("general").DeepClone(),
                    ["printPreferences"] = Preference("print").DeepClone(),
                    ["scanPreferences"] = Preference("scan").DeepClone(),
                    ["pullPrintPreferences"] = _pullPrintPreference.DeepClone(),
                    ["pullPrintDelegates"] = new JsonArray(_delegates.Select(d => (JsonNode)d.DeepClone()).ToArray()),
                    ["addressBookEntries"] = AddressBook()
                });
            }
        });

        api.MapGet("/addressbook", () => Results.Json(AddressBook()));
        api.MapPost("/addressbook", async Task<IResult> (HttpContext ctx) =>
        {
            var entry = (await JsonNode.ParseAsync(ctx.Request.Body))?.AsObject();
            if (entry == null || string.IsNullOrEmpty((string?)entry["name"]))
            {
                return Results.BadRequest();
            }
            lock (_addressBook)
            {
                // An entry with a known id replaces that entry; any other is added under a new id.
                var existing = _addressBook.FirstOrDefault(e => (long?)e["id"] == ((long?)entry["id"] ?? 0));
                if (existing != null)
                {
                    _addressBook.Remove(existing);
                }
                var id = (long?)existing?["id"] ?? Interlocked.Increment(ref _nextId);
                entry["id"] = id;
                entry["user"] = UserJson((string)ctx.Items["user"]!);
                foreach (var destination in entry["destinations"]?.AsArray().OfType<JsonObject>() ?? [])
                {
                    if ((long?)destination["id"] is null or 0)
                    {
                        destination["id"] = Interlocked.Increment(ref _nextId);
                    }
                    destination["entryId"] = id;
                }
                _addressBook.Add(entry);
                return Results.Json(entry);
            }
        });
        api.MapDelete("/addressbook", async (HttpRequest request) =>
        {
            var entry = (await JsonNode.ParseAsync(request.Body))?.AsObject();
            lock (_addressBook)
            {
                var existing = _addressBook.FirstOrDefault(e => (long?)e["id"] == (long?)entry?["id"]);
                if (existing == null)
                {
                    return Results.NotFound();
                }
                _addressBook.Remove(existing);
                return Results.Json(existing);
            }
        });

        api.MapGet("/preferences/{kind}", (string kind) => Known(kind) ? Results.Json(Preference(kind)) : Results.NotFound());
        api.MapPost("/preferences/{kind}", async (string kind, HttpRequest request) =>
        {
            if (!Known(kind))
            {
                return Results.NotFound();
            }
            var body = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
            _preferences[kind] = body;
            return Results.Json(body);
        });

        api.MapGet("/pullprint/preference", () => Results.Json(_pullPrintPreference));
        api.MapPost("/pullprint/preference", async (HttpRequest request) =>
        {
            _pullPrintPreference = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
            return Results.Json(_pullPrintPreference);
        });

        api.MapGet("/pullprint/delegate", () =>
        {
            lock (_delegates)
            {
                return Results.Json(new JsonArray(_delegates.Select(d => (JsonNode)d.DeepClone()).ToArray()));
            }
        });
        api.MapPost("/pullprint/delegate", async Task<IResult> (HttpContext ctx) =>
        {
            var entry = (await JsonNode.ParseAsync(ctx.Request.Body))?.AsObject();
            var delegateLogin = (string?)entry?["delegate"]?["loginId"];
            if (entry == null || string.IsNullOrEmpty(delegateLogin))
            {
                return Results.BadRequest();
            }
            lock (_delegates)
            {
                var id = (long?)entry["id"] ?? 0;
                var existing = _delegates.FirstOrDefault(d => (id != 0 && (long?)d["id"] == id)
                    || delegateLogin.Equals((string?)d["delegate"]?["loginId"], StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    _delegates.Remove(existing);
                }
                entry["id"] = (long?)existing?["id"] ?? Interlocked.Increment(ref _nextId);
                entry["user"] = UserJson((string)ctx.Items["user"]!);
                _delegates.Add(entry);
                return Results.Json(entry);
            }
        });
        api.MapDelete("/pullprint/delegate", async (HttpRequest request) =>
        {
            var entry = (await JsonNode.ParseAsync(request.Body))?.AsObject();
            lock (_delegates)
            {
                var existing = _delegates.FirstOrDefault(d => (long?)d["id"] == (long?)entry?["id"]
                    || ((string?)d["delegate"]?["loginId"])?.Equals((string?)entry?["delegate"]?["loginId"], StringComparison.OrdinalIgnoreCase) == true);
                if (existing == null)
                {
                    return Results.NotFound();
                }
                _delegates.Remove(existing);
                return Results.Json(existing);
            }
        });

        api.MapGet("/users/search/{search}", (string search) =>
        {
            // The directory holds the settings user and everyone named as a delegate.
            var logins = new List<string> { settings.User.LoginId };
            lock (_delegates)
            {
                logins.AddRange(_delegates.Select(d => (string?)d["delegate"]?["loginId"]).OfType<string>());
            }
            return Results.Json(new JsonArray(logins.Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(UserJson)
                .Where(u => new[] { (string?)u["loginId"], (string?)u["displayName"], (string?)u["email"] }
                    .Any(v => v?.Contains(search, StringComparison.OrdinalIgnoreCase) == true))
                .Select(u => (JsonNode)u).ToArray()));
        });
    }

    private JsonArray AddressBook()
    {
        lock (_addressBook)
        {
            return new JsonArray(_addressBook.Select(e => (JsonNode)e.DeepClone()).ToArray());
        }
    }

    private static bool Known(string kind) => kind is "general" or "print" or "scan";

    private JsonObject Preference(string kind) => _preferences.GetOrAdd(kind, _ => new JsonObject());
}
