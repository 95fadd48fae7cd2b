// Stand-in for the migration web service (what 011 ServiceClient calls for the 010 agent): checks the
// agent's HMAC-SHA256 request signature, answers in the CommonApiResponse envelope with the 011
// models and Newtonsoft settings, and signs each response the way 011 HMACAuthenticationHeaderProvider
// validates it.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TALMEVIO.Migration.WebApi.Models;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using TALMEVIO.Migration.WebApi.Serialization;

namespace TALMEVIO.Stubs.Migration;

public class MigrationEndpoints(StubSettings settings, ILogger<MigrationEndpoints> logger)
{
    private const string TokenHeader = "X-TALMEVIO-MIGRATION-AGENT-TOKEN";
    private const string SignatureHeader = "X-TALMEVIO-MIGRATION-AGENT-SIGNATURE";
    private static readonly TimeSpan Threshold = TimeSpan.FromMinutes(1);

    private readonly JsonSerializerSettings _json = new JsonSerializerSettings().ApplyServiceJsonSerializerSettings();
    private readonly ConcurrentDictionary<string, WorkstationSnapshot> _snapshots = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentQueue<DeploymentReport> _reports = new();
    private long _nextId;

    private byte[] Key => Convert.FromBase64String(settings.Migration.ApiKey);

    /// <summary>Same rule as the client: sign the path from "api/v1" on.</summary>
    private static string ServicePath(HttpRequest request)
    {
        var pathAndQuery = request.Path + request.QueryString;
        var i = pathAndQuery.IndexOf("api/v1", StringComparison.OrdinalIgnoreCase);
        return i == -1 ? pathAndQuery : "/" + pathAndQuery[i..];
    }

    private static string BodyHash(byte[] body) => body.Length > 0 ? Convert.ToBase64String(SHA256.HashData(body)) : "";

    public void Map(IEndpointRouteBuilder app)
    {
        app.MapGet("/api/v1/config/agentScan", (HttpContext ctx) => Handle<object, AgentScanConfiguration>(ctx, _ =>
            settings.Migration.AgentScan));

        app.MapGet("/api/v1/inventory/configuration/workstationAction/{machineDomain}/{machine}/{userDomain}/{user}",
            (HttpContext ctx, string machineDomain, string machine, string userDomain, string user) =>
                Handle<object, WorkstationAction>(ctx, _ => ActionFor($"{machineDomain}\\{machine}|{userDomain}\\{user}")));

        app.MapPost("/api/v1/inventory/configuration/workstationAction/search", (HttpContext ctx) =>
            Handle<WorkstationActionSearch, WorkstationAction>(ctx, search => ActionFor(KeyOf(search?.WorkstationUser))));

        app.MapPost("/api/v1/inventory/workstationSnapshot", (HttpContext ctx) =>
            Handle<WorkstationSnapshot, WorkstationSnapshot>(ctx, snapshot =>
            {
                snapshot!.Id = Interlocked.Increment(ref _nextId);
                _snapshots[KeyOf(snapshot.WorkstationUser)] = snapshot;
                return snapshot;
            }));

        app.MapPost("/api/v1/deploy/workstationDeploymentPlan", (HttpContext ctx) =>
            Handle<WorkstationSnapshot, WorkstationAction>(ctx, snapshot =>
            {
                _snapshots[KeyOf(snapshot?.WorkstationUser)] = snapshot!;
                // The stand-in has no migration rules, so no printer needs an upgrade.
                return new WorkstationAction
                {
                    Action = PossibleClientActions.DoNothing,
                    UpgradeReason = $"No migration rule matches any of the {snapshot?.Printers?.Count ?? 0} printers",
                    PrinterUpgradeInformation = []
                };
            }));

        app.MapPost("/api/v1/deploy/workstationDeploymentReport", (HttpContext ctx) =>
            Handle<DeploymentReport, DeploymentReport>(ctx, report =>
            {
                _reports.Enqueue(report!);
                return report!;
            }));
    }

    private static string KeyOf(WorkstationUser? wu) =>
        $"{wu?.Workstation?.Domain}\\{wu?.Workstation?.Name}|{wu?.User?.Domain}\\{wu?.User?.Name}";

    /// <summary>A workstation/user without a snapshot is asked to scan; one with a snapshot has nothing to do.</summary>
    private WorkstationAction ActionFor(string key) => _snapshots.TryGetValue(key, out var snapshot)
        ? new WorkstationAction { Action = PossibleClientActions.DoNothing, ScanReason = $"Snapshot {snapshot.Id} of {snapshot.ScanTimestamp:u} is current" }
        : new WorkstationAction { Action = PossibleClientActions.DoScan, ScanReason = "No snapshot received yet" };

    private async Task Handle<TRequest, TResult>(HttpContext ctx, Func<TRequest?, TResult> handler)
    {
        var request = ctx.Request;
        using var ms = new MemoryStream();
        await request.Body.CopyToAsync(ms);
        var body = ms.ToArray();

        var error = Verify(request, body);
        if (error != null)
        {
            logger.LogWarning("Migration request refused: {Error}", error);
            ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }

        var envelope = new CommonApiResponse<TResult> { Version = "1.0" };
        try
        {
            var payload = body.Length > 0 ? JsonConvert.DeserializeObject<TRequest>(Encoding.UTF8.GetString(body), _json) : default;
            envelope.Result = handler(payload);
        }
        catch (Exception ex) when (ex is JsonException or NullReferenceException)
        {
            envelope.ErrorCode = "BadRequest";
            envelope.ErrorMessage = ex.Message;
        }

        var reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope, _json));
        var requestId = Guid.NewGuid().ToString();
        var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { RequestId = requestId, Timestamp = DateTimeOffset.UtcNow })));
        var replyHash = BodyHash(reply);
        var toSign = $"{request.Method.ToUpperInvariant()}\n{replyHash}\n{token}\n{ServicePath(request)}";
        ctx.Response.Headers["X-TALMEVIO-Migration-Token"] = token;
        ctx.Response.Headers["X-TALMEVIO-Migration-Signature"] = Convert.ToBase64String(HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes(toSign)));
        ctx.Response.Headers["X-Request-ID"] = requestId;
        if (replyHash.Length > 0)
        {
            ctx.Response.Headers["Content-SHA256"] = replyHash;
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.Body.WriteAsync(reply);
    }

    /// <summary>Null when the agent token, its timestamp and the HMAC signature are valid.</summary>
    private string? Verify(HttpRequest request, byte[] body)
    {
        var token = request.Headers[TokenHeader].ToString();
        var signature = request.Headers[SignatureHeader].ToString();
        if (token.Length == 0 || signature.Length == 0)
        {
            return "missing token or signature header";
        }
        try
        {
            var timestamp = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(token)))["Timestamp"]?.ToObject<DateTimeOffset>();
            if (timestamp == null || (DateTimeOffset.UtcNow - timestamp.Value).Duration() > Threshold)
            {
                return "token timestamp missing or outside one minute";
            }
            var toSign = $"{request.Method.ToUpperInvariant()}\n{BodyHash(body)}\n{token}\n{ServicePath(request)}";
            var expected = HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(toSign));
            return CryptographicOperations.FixedTimeEquals(expected, Convert.FromBase64String(signature)) ? null : "signature mismatch";
        }
        catch (Exception ex) when (ex is FormatException or JsonException)
        {
            return "malformed token: " + ex.Message;
        }
    }
}
