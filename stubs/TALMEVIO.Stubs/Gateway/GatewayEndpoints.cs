// Stand-in for the cloud gateway's REST API and its SignalR hub /hub/ppm/system (what 007
// GatewayClient and the service's gateway clients call). Bodies are the 007 models in the 007 JSON
// form (DefaultJsonObjectSerializer options); state is in memory; the print-server routes read the
// print server stand-in's state.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Gateway.API.Models.CardCode;
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Gateway.API.Models.Generic;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Models.Remote;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Stubs.PrintServer;
using TALMEVIO.VPSX;

namespace TALMEVIO.Stubs.Gateway;

/// <summary>The hub the system service connects to; notifications are sent as SendNotificationAsync(type, id).</summary>
public class SystemHub(OidcAuthority authority) : Hub
{
    public override Task OnConnectedAsync()
    {
        var request = Context.GetHttpContext()?.Request;
        if (request == null || authority.Authenticate(request) == null)
        {
            Context.Abort();
        }
        return base.OnConnectedAsync();
    }
}

public class GatewayState
{
    public ConcurrentDictionary<string, PpmRegistrationRequest> Registrations { get; } = new();
    public ConcurrentDictionary<string, UserProfile> Profiles { get; } = new(StringComparer.OrdinalIgnoreCase);
    public ConcurrentDictionary<string, JsonNode?> Notifications { get; } = new();
    public ConcurrentQueue<JsonNode> AuditRecords { get; } = new();
    public ConcurrentQueue<JsonNode> DeviceLogins { get; } = new();
    public JsonObject Configuration { get; set; } = new();
    /// <summary>Client id of each registered service's system and user clients -> the registration name.</summary>
    public ConcurrentDictionary<string, string> ClientDevices { get; } = new();
    public ConcurrentDictionary<(string User, string App), AppIntegrationUser> AppUsers { get; } = new();
    public ConcurrentDictionary<(string Type, string Item), List<VspaPrinterRequest>> VspaPrinters { get; } = new();
    public ConcurrentDictionary<string, PpmBroker> Brokers { get; } = new();
    /// <summary>Printer name -> the code the MFP shows for its manual registration; MfpClients once registered.</summary>
    public ConcurrentDictionary<string, string> MfpCodes { get; } = new();
    public ConcurrentDictionary<string, string> MfpClients { get; } = new();
    public ConcurrentDictionary<string, DsrTicket> DsrTickets { get; } = new();
    /// <summary>Release notification id -> the status of its jobs as the service reports it.</summary>
    public ConcurrentDictionary<string, DirectSecureReleaseStatus> DsrReleases { get; } = new();
    private long _nextId;
    public long NextId() => Interlocked.Increment(ref _nextId);
}

public partial class GatewayEndpoints(OidcAuthority authority, GatewayState gateway, PrintServerState printServer, IHubContext<SystemHub> hub, StubSettings settings)
{
    private static readonly JsonSerializerOptions Json = DefaultJsonObjectSerializer.GetDefaultOptions();

    private static IResult Ok<T>(T value) => Results.Json(value, Json);

    private static async Task<T?> BodyAsync<T>(HttpRequest request)
    {
        Stream body = request.Body;
        if (request.Headers.ContentEncoding.ToString().Contains("gzip", StringComparison.OrdinalIgnoreCase))
        {
            body = new GZipStream(body, CompressionMode.Decompress);
        }
        return await JsonSerializer.DeserializeAsync<T>(body, Json);
    }

    /// <summary>Every gateway route needs a bearer token from the stand-in authority.</summary>
    private RouteGroupBuilder Secured(IEndpointRouteBuilder app) =>
        app.MapGroup("").AddEndpointFilter(async (ctx, next) =>
        {
            var subject = authority.Authenticate(ctx.HttpContext.Request);
            if (subject == null)
            {
                return Results.Unauthorized();
            }
            ctx.HttpContext.Items[nameof(TokenSubject)] = subject;
            return await next(ctx);
        });

    private static TokenSubject Subject(HttpContext ctx) => (TokenSubject)ctx.Items[nameof(TokenSubject)]!;

    private static bool Mine(HttpContext ctx, StubJob j) => j.Owner.Equals(Subject(ctx).Subject, StringComparison.OrdinalIgnoreCase)
        || string.Equals(j.Delegate, Subject(ctx).Subject, StringComparison.OrdinalIgnoreCase);

    private UserProfile Profile(HttpContext ctx)
    {
        var subject = Subject(ctx);
        return gateway.Profiles.GetOrAdd(subject.IsUser ? subject.Subject : settings.User.LoginId, _ => new UserProfile
        {
            General = new UserGeneralProfile(),
            Print = new UserPrintProfile(),
            Scan = new UserScanProfile(),
            Delegate = new UserDelegateProfile(),
            Code = "",
        });
    }

    public void Map(IEndpointRouteBuilder app)
    {
        authority.Map(app);
        app.MapHub<SystemHub>("/hub/ppm/system");

        // Stand-in administration (the README shows these): push a notification, replace the configuration.
        // The service handles the types "msg" (data: a text), "dsr" (data: {globalId, printer}) and
        // "dsrCancel" (data: {globalId}); the data of the last two is made from the ticket.
        app.MapPost("/stub/notifications", async Task<IResult> (HttpRequest request) =>
        {
            var body = await JsonNode.ParseAsync(request.Body);
            var type = (string?)body?["type"] ?? "msg";
            var id = gateway.NextId().ToString();
            var data = type switch
            {
                "dsr" => DsrRelease(id, body?["data"]),
                "dsrCancel" => DsrCancel(body?["data"]),
                _ => body?["data"]?.DeepClone()
            };
            if (data == null && type is "dsr" or "dsrCancel")
            {
                return Results.NotFound(new { error = "No such ticket (or printer)" });
            }
            gateway.Notifications[id] = data;
            await hub.Clients.All.SendAsync("SendNotificationAsync", type, id);
            return Results.Json(new { type, id });
        });
        app.MapPut("/stub/configuration", async (HttpRequest request) =>
        {
            gateway.Configuration = (await JsonNode.ParseAsync(request.Body))?.AsObject() ?? new JsonObject();
            return Results.Json(gateway.Configuration);
        });
        app.MapGet("/stub/audit", () => Results.Json(gateway.AuditRecords.ToArray()));
        app.MapGet("/stub/dsr", () => Results.Json(new { tickets = gateway.DsrTickets.Values, releases = gateway.DsrReleases.Values }, Json));
        app.MapGet("/stub/mfp", () => Results.Json(new { codes = gateway.MfpCodes, registered = gateway.MfpClients }));

        var api = Secured(app);

        api.MapPost(GatewayRoutes.PpmSystemService, async (HttpRequest request) =>
        {
            var registration = await BodyAsync<PpmRegistrationRequest>(request);
            if (string.IsNullOrEmpty(registration?.Name))
            {
                return Results.BadRequest();
            }
            gateway.Registrations[registration.Name] = registration;
            ClientRegistrationResponse NewClient(string kind, params string[] grants)
            {
                var client = new StubClient($"ppm-{kind}-{registration.Name.ToLowerInvariant()}-{gateway.NextId()}",
                    Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)), kind);
                authority.AddClient(client);
                gateway.ClientDevices[client.ClientId] = registration.Name;
                return new ClientRegistrationResponse { ClientId = client.ClientId, ClientSecret = client.ClientSecret, GrantTypes = grants };
            }
            return Ok(new PpmRegistrationResponse
            {
                SystemClientConfig = NewClient("system", "client_credentials"),
                UserClientConfig = NewClient("user", "authorization_code", "refresh_token", "ppm-user-service-delegate")
            });
        });

        api.MapGet("/api/configuration", () => Results.Json(gateway.Configuration));

        // What this stand-in serves: job lists across printers, the MFP code routes, app integrations
        // and Direct Secure Release; licences from the settings.
        api.MapGet(GatewayRoutes.Capabilities, () => Results.Json(new
        {
            supportedFeatures = new[] { "jobsFromAllPrinters", "mfpMyCode", "appIntegrations", "gatewayDsr" },
            licensedProducts = settings.PrintServer.MfpSecurePrintLicensed ? new[] { "mfpSecurePrint" } : Array.Empty<string>()
        }));

        api.MapGet("/api/notification/{id}", (string id) =>
            gateway.Notifications.TryGetValue(id, out var data) ? Results.Json(data) : Results.NotFound());

        api.MapPost("/api/logins/device/user", async (HttpRequest request) =>
        {
            var login = await JsonNode.ParseAsync(request.Body) ?? new JsonObject();
            gateway.DeviceLogins.Enqueue(login);
            return Results.Json(login);
        });

        api.MapPost("/api/audit/upload", async (HttpRequest request) =>
        {
            var upload = await BodyAsync<AuditUploadRequest<JsonNode>>(request);
            if (upload?.Records == null)
            {
                return Ok(new AuditUploadResult { IsSuccess = false });
            }
            foreach (var record in upload.Records)
            {
                gateway.AuditRecords.Enqueue(record);
            }
            return Ok(new AuditUploadResult { IsSuccess = true });
        });

        api.MapGet("/api/directory/user", () => Ok(new[] { settings.User }.Concat(settings.Gateway.Directory)
            .Select(u => new DirectoryServicesUser { Name = u.LoginId, DisplayName = u.DisplayName, Email = u.Email })));

        MapProfile(api);
        MapPrintServer(api);
        MapClientRoutes(api);
    }

    private void MapProfile(RouteGroupBuilder api)
    {
        const string p = "/api/userProfile";
        api.MapGet(p, (HttpContext ctx) => Ok(Profile(ctx)));
        api.MapGet(p + "/general", (HttpContext ctx) => Ok(Profile(ctx).General));
        api.MapGet(p + "/print", (HttpContext ctx) => Ok(Profile(ctx).Print));
        api.MapGet(p + "/scan", (HttpContext ctx) => Ok(Profile(ctx).Scan));
        api.MapGet(p + "/delegate", (HttpContext ctx) => Ok(Profile(ctx).Delegate));
        api.MapPost(p + "/general", async Task<IResult> (HttpContext ctx) => Ok(Profile(ctx).General = (await BodyAsync<UserGeneralProfile>(ctx.Request))!));
        api.MapPost(p + "/print", async Task<IResult> (HttpContext ctx) => Ok(Profile(ctx).Print = (await BodyAsync<UserPrintProfile>(ctx.Request))!));
        api.MapPost(p + "/scan", async Task<IResult> (HttpContext ctx) => Ok(Profile(ctx).Scan = (await BodyAsync<UserScanProfile>(ctx.Request))!));
        api.MapPost(p + "/delegate", async Task<IResult> (HttpContext ctx) => Ok(Profile(ctx).Delegate = (await BodyAsync<UserDelegateProfile>(ctx.Request))!));

        api.MapGet(p + "/delegate/entry", (HttpContext ctx) => Ok(Profile(ctx).Delegates));
        api.MapPost(p + "/delegate/entry", async Task<IResult> (HttpContext ctx) =>
        {
            var entry = await BodyAsync<UserDelegateEntry>(ctx.Request);
            if (string.IsNullOrEmpty(entry?.Identifier))
            {
                return Results.BadRequest();
            }
            var delegates = Profile(ctx).Delegates;
            lock (delegates)
            {
                // Same id, or same identifier, updates; anything else is added with a new id.
                var existing = delegates.FirstOrDefault(d => (entry.Id != 0 && d.Id == entry.Id)
                    || d.Identifier.Equals(entry.Identifier, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    delegates.Remove(existing);
                    entry.Id = existing.Id;
                }
                else
                {
                    entry.Id = gateway.NextId();
                }
                delegates.Add(entry);
            }
            return Ok(entry);
        });
        api.MapDelete(p + "/delegate/entry", async Task<IResult> (HttpContext ctx) =>
        {
            var entry = await BodyAsync<UserDelegateEntry>(ctx.Request);
            var delegates = Profile(ctx).Delegates;
            lock (delegates)
            {
                var existing = delegates.FirstOrDefault(d => (entry?.Id != 0 && d.Id == entry?.Id)
                    || d.Identifier.Equals(entry?.Identifier, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    return Results.NotFound();
                }
                delegates.Remove(existing);
                return Ok(existing);
            }
        });

        api.MapGet(p + "/addressBook", (HttpContext ctx) => Ok(Profile(ctx).AddressBookEntries));
        api.MapGet(p + "/addressBook/{name}", (HttpContext ctx, string name) =>
        {
            var entry = Profile(ctx).AddressBookEntries.FirstOrDefault(e => e.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            return entry == null ? Results.NotFound() : Ok(entry);
        });
        api.MapPost(p + "/addressBook/{name}", async (HttpContext ctx, string name) =>
        {
            var entry = await BodyAsync<UserAddressBookEntry>(ctx.Request);
            if (entry == null)
            {
                return Results.BadRequest();
            }
            entry.Name = name;
            var book = Profile(ctx).AddressBookEntries;
            lock (book)
            {
                var existing = book.FirstOrDefault(e => e.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    book.Remove(existing);
                }
                entry.Id = existing?.Id ?? gateway.NextId();
                book.Add(entry);
            }
            return Ok(entry);
        });
        api.MapDelete(p + "/addressBook/{name}", (HttpContext ctx, string name) =>
        {
            var book = Profile(ctx).AddressBookEntries;
            lock (book)
            {
                var existing = book.FirstOrDefault(e => e.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                {
                    return Results.NotFound();
                }
                book.Remove(existing);
                return Ok(existing);
            }
        });

        var codeOptions = new CardCodeOptionsModel { ChangeAllowed = true, CustomCodeAllowed = true, MinLength = 4, MaxLength = 16 };
        api.MapGet(p + "/code", () => Ok(codeOptions));
        api.MapPost(p + "/code", async Task<IResult> (HttpContext ctx) =>
        {
            var request = await BodyAsync<CodeChangeResultModel>(ctx.Request);
            var code = request?.Code ?? "";
            if (code.Length < codeOptions.MinLength || code.Length > codeOptions.MaxLength)
            {
                return Results.BadRequest(new { error = $"Code must have {codeOptions.MinLength} to {codeOptions.MaxLength} characters" });
            }
            Profile(ctx).Code = code;
            return Ok(request);
        });
        api.MapPost(p + "/code/email", (HttpContext ctx) => Results.Json(new { sentTo = settings.User.Email, hasCode = !string.IsNullOrEmpty(Profile(ctx).Code) }));
    }

    private void MapPrintServer(RouteGroupBuilder api)
    {
        PrinterBasicInfo Basic(StubPrinterSettings p)
        {
            var xy = p.MapXY?.Split(',');
            return new PrinterBasicInfo
            {
                Name = p.Name,
                SystemId = settings.PrintServer.ServerId,
                IppUrl = printServer.IppUrl(p.Name),
                LongName = p.LongName ?? "",
                Status = PrintServerState.StatusOf(p),
                StatusString = p.Status,
                Location = p.Location ?? "",
                Department = p.Department ?? "",
                Contact = p.Contact ?? "",
                Properties = PrintServerState.PropertiesOf(p),
                Group = p.Group ?? "",
                MapX = xy?.Length == 2 && int.TryParse(xy[0], out var x) ? x : null,
                MapY = xy?.Length == 2 && int.TryParse(xy[1], out var y) ? y : null,
                Connect = true
            };
        }

        api.MapGet("/api/printServer/printer/basic", (string? prtName, string? find, string? location, int? deviceProperties, int? scroll, int? arrayMax) =>
        {
            var props = (uint)(deviceProperties ?? 0);
            var matches = printServer.Printers.Where(p =>
                    (string.IsNullOrEmpty(prtName) || p.Name.Equals(prtName, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrEmpty(location) || (p.Location ?? "").StartsWith(location, StringComparison.OrdinalIgnoreCase))
                    && ((uint)PrintServerState.PropertiesOf(p) & props) == props
                    && (string.IsNullOrEmpty(find) || new[] { p.Name, p.LongName, p.Location, p.Department }.Any(v => v?.Contains(find.Replace("pld:", ""), StringComparison.OrdinalIgnoreCase) == true)))
                .ToList();
            var start = Math.Max(scroll ?? 0, 0);
            var items = matches.Skip(start).Take(arrayMax is > 0 ? arrayMax.Value : 500).Select(Basic).ToList();
            return Ok(new Page<PrinterBasicInfo>
            {
                Items = items,
                FirstItem = items.Count == 0 ? 0 : start + 1,
                LastItem = start + items.Count,
                ItemCount = matches.Count
            });
        });
        api.MapGet("/api/printServer/printer/specific", (HttpRequest request) =>
        {
            var names = request.Query["name"].Concat(request.Query["names"]).Concat(request.Query["printer"])
                .SelectMany(n => (n ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)).ToHashSet(StringComparer.OrdinalIgnoreCase);
            return Ok(printServer.Printers.Where(p => names.Contains(p.Name)).Select(Basic).ToList());
        });

        PrintJob ToJob(StubJob j) => new()
        {
            Uri = new Uri(printServer.JobUrl(j)),
            Id = j.Id,
            Status = j.IsActive || j.Status == "Printed" ? j.Status : "Canceled",
            GlobalId = j.GlobalId,
            Hold = j.IsActive ? VpsxHoldState.Held : VpsxHoldState.Released,
            Copies = j.Copies,
            DataType = j.DataType,
            Bytes = j.Size ?? j.Data.Length,
            Pages = j.Pages,
            Origin = j.Origin,
            JobName = j.JobName,
            FileName = j.FileName,
            Owner = j.Owner,
            Host = j.Host,
            CreationTime = j.Created,
            ErrorTime = j.Ended,
            RemoteQueue = j.Printer,
            Color = j.Color,
            Duplex = j.Duplex,
            Delegate = j.Delegate,
            IsLocalDeliveryAllowed = j.IsActive && printServer.FindPrinter(j.Printer)?.LocalDelivery == true
        };
        api.MapGet("/api/printServer/job", (HttpContext ctx, string? prtName, bool? myJobs, string? jobQueue, string? statusCategory, string? search, int? scroll, int? arrayMax) =>
        {
            // The status categories asked for: waiting jobs are Queued, printed ones Printed, the others Failed.
            var category = Enum.TryParse<VpsxJobStatusCategory>(statusCategory, true, out var c) ? c : VpsxJobStatusCategory.All;
            var active = jobQueue?.Equals("active", StringComparison.OrdinalIgnoreCase) == true || jobQueue?.Equals("output", StringComparison.OrdinalIgnoreCase) == true;
            var done = jobQueue?.Equals("completed", StringComparison.OrdinalIgnoreCase) == true || jobQueue?.Equals("retained", StringComparison.OrdinalIgnoreCase) == true;
            var jobs = printServer.Jobs(j => (string.IsNullOrEmpty(prtName) || j.Printer.Equals(prtName, StringComparison.OrdinalIgnoreCase))
                    && (myJobs == false || Mine(ctx, j)) && (!active || j.IsActive) && (!done || !j.IsActive)
                    && category.HasFlag(j.IsActive ? VpsxJobStatusCategory.Queued : j.Status == "Printed" ? VpsxJobStatusCategory.Printed : VpsxJobStatusCategory.Failed)
                    && (string.IsNullOrEmpty(search) || (j.FileName ?? j.JobName ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)))
                .Skip(Math.Max(scroll ?? 0, 0)).Take(arrayMax is > 0 ? arrayMax.Value : 500);
            return Ok(jobs.Select(ToJob).ToList());
        });
        api.MapGet("/api/printServer/job/{printer}/{id}", (HttpContext ctx, string printer, string id) =>
        {
            var job = printServer.FindJob(printer, id);
            return job == null || !Mine(ctx, job) ? Results.NotFound() : Ok(ToJob(job));
        });
        api.MapPost("/api/printServer/job", async Task<IResult> (HttpContext ctx) =>
        {
            var sent = await BodyAsync<PrintJob>(ctx.Request);
            var parts = sent?.Uri?.AbsolutePath.Trim('/').Split('/');
            var job = parts is { Length: >= 2 } ? printServer.FindJob(Uri.UnescapeDataString(parts[0]), parts[1]) : null;
            if (job == null || !Mine(ctx, job))
            {
                return Results.NotFound();
            }
            // Cancel is a job posted back with Status "Canceled"; hold and release only set Hold.
            if ("Canceled".Equals(sent!.Status, StringComparison.OrdinalIgnoreCase))
            {
                if (!printServer.CancelJob(job))
                {
                    return Results.Conflict(new { error = "Job is not active" });
                }
                // A Direct Secure Release job ends its ticket with it.
                if (job.Origin == DsrOrigin && gateway.DsrTickets.TryGetValue(job.GlobalId, out var ticket))
                {
                    ticket.Status = DirectSecureReleaseStatus.Canceled;
                }
            }
            var result = ToJob(job);
            if (job.IsActive && sent.Hold is VpsxHoldState.Released or VpsxHoldState.Held)
            {
                result.Hold = sent.Hold;
            }
            return Ok(result);
        });

        api.MapGet("/api/printServer/printer/install/cups/{printer}", (string printer) =>
        {
            var p = printServer.FindPrinter(printer);
            return p == null ? Results.NotFound() : Ok(new PrinterCupsInstallInfo
            {
                VpsxPrinterUrl = printServer.IppUrl(p.Name),
                PrinterUrl = printServer.IppUrl(p.Name),
                PrinterLongName = p.LongName ?? p.Name,
                PrinterLocation = p.Location ?? "",
                LpdPort = settings.PrintServer.LprPort,
                LrsqPort = settings.PrintServer.HttpPort,
                PrinterType = PrintServerState.PrinterTypeOf(p),
                PrinterHost = "127.0.0.1",
                PrinterPort = printServer.PrinterPortOf(p),
                RemoteQueue = p.Name,
                WindowsPrinterOptions = PrintServerState.WindowsOptionsOf(p),
                PrinterTcpFamily = "AF_INET",
                SystemId = settings.PrintServer.ServerId,
                PpdFile = PrintServerState.PpdFileOf(p),
                PpdHash = PrintServerState.PpdHash(p)
            });
        });
        api.MapGet("/api/printServer/driver/download/file", (string? filename, string? fileType) =>
        {
            var p = "ppd".Equals(fileType, StringComparison.OrdinalIgnoreCase) ? printServer.FindPrinterByPpd(filename) : null;
            return p == null ? Results.NotFound() : Results.File(PrintServerState.Ppd(p), "application/vnd.cups-ppd", filename);
        });

        // Policy data and printer commands are the files named in the settings.
        api.MapGet("/api/printServer/printPolicy/data", () => PolicyFile(settings.Gateway.PolicyDataFile));
        api.MapGet("/api/printServer/printPolicy/commands", () => PolicyFile(settings.Gateway.PolicyCommandsFile));
    }

    /// <summary>The file is read on every request, so edits apply at once; its comments are dropped.</summary>
    private static IResult PolicyFile(string path)
    {
        var full = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
        if (!File.Exists(full))
        {
            return Results.NotFound();
        }
        var json = JsonNode.Parse(File.ReadAllText(full), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        return Results.Text(json?.ToJsonString() ?? "null", "application/json");
    }
}
