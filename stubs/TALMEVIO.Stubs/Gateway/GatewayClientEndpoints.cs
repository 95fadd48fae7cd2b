// Stand-in for the rest of the cloud gateway's REST API the service calls: locations and floor
// plans, custom printer properties, local delivery, app integrations, VSPA printer mappings, broker
// registration, manual MFP codes and Direct Secure Release (tickets, status reports, local release).
// Answers come from the stand-in's state (print server printers and jobs, what was posted here) and
// the gateway settings.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Gateway.API.Models.Logins;
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Models.Remote;
using TALMEVIO.Stubs.PrintServer;

namespace TALMEVIO.Stubs.Gateway;

/// <summary>A Direct Secure Release ticket issued by POST /api/printServer/dsr, and what became of it.</summary>
public record DsrTicket(DirectSecureReleaseTicketRequest Request, DirectSecureReleaseTicketResponse Response)
{
    public string Status { get; set; } = "waiting";
}

public partial class GatewayEndpoints
{
    /// <summary>Origin of the print server job a Direct Secure Release ticket puts on its personal queue.</summary>
    private const string DsrOrigin = "GTWYDSR";

    private static IResult Error(string code, string description, int status) =>
        Results.Json(new GatewayErrorResponse { Error = code, ErrorCode = code, ErrorDescription = description }, Json, statusCode: status);

    /// <summary>The registered service (PPM registration name) whose system or user client made the call.</summary>
    private string? Device(HttpContext ctx) => gateway.ClientDevices.GetValueOrDefault(Subject(ctx).ClientId);

    private void MapClientRoutes(RouteGroupBuilder api)
    {
        MapLocations(api);
        MapCustomization(api);
        MapLocalDelivery(api);
        MapAppIntegrations(api);
        MapVspa(api);
        MapBroker(api);
        MapDsr(api);
    }

    private void MapLocations(RouteGroupBuilder api)
    {
        // The locations are the paths of the print server's printers ("HQ/Floor1"); a location whose
        // printers have map coordinates has a floor plan.
        string FloorPlanOf(string location) => location.Replace('/', '_') + ".bmp";
        List<StubPrinterSettings> Mapped(string location) => printServer.Printers
            .Where(p => p.MapXY != null && string.Equals(p.Location, location, StringComparison.OrdinalIgnoreCase)).ToList();

        api.MapGet(GatewayRoutes.Location, (string? location) =>
        {
            var prefix = string.IsNullOrEmpty(location) ? "" : location.TrimEnd('/') + "/";
            var children = printServer.Locations
                .Where(l => l.Length > prefix.Length && l.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(l => l[prefix.Length..].Split('/'))
                .GroupBy(s => s[0], StringComparer.OrdinalIgnoreCase)
                .Select(g => new Location(prefix + g.Key, g.Any(s => s.Length > 1)))
                .ToList();
            var mapped = string.IsNullOrEmpty(location) ? [] : Mapped(location);
            return Ok(new LocationDetails
            {
                ChildLocations = children,
                FloorPlanFilename = mapped.Count == 0 ? null! : FloorPlanOf(location!),
                FloorPlanSize = mapped.Count == 0 ? 0 : BlankPlan(mapped).Length
            });
        });
        api.MapGet(GatewayRoutes.LocationMap, (string? filename) =>
        {
            var location = printServer.Locations.FirstOrDefault(l => FloorPlanOf(l) == filename);
            var mapped = location == null ? [] : Mapped(location);
            return mapped.Count == 0 ? Results.NotFound() : Results.File(BlankPlan(mapped), "image/bmp", filename);
        });
    }

    /// <summary>No floor plan art here: a blank white bitmap large enough for the printers' map coordinates.</summary>
    private static byte[] BlankPlan(IEnumerable<StubPrinterSettings> printers)
    {
        var xy = printers.Select(p => p.MapXY!.Split(',')).Where(a => a.Length == 2).ToList();
        int width = xy.Select(a => int.TryParse(a[0], out var x) ? x : 0).DefaultIfEmpty().Max() + 50;
        int height = xy.Select(a => int.TryParse(a[1], out var y) ? y : 0).DefaultIfEmpty().Max() + 50;
        return VmcfxEndpoint.BlankImage(width, height);
    }

    private void MapCustomization(RouteGroupBuilder api)
    {
        // The custom printer properties of the settings, numbered from 1 (the printers' UserProp01..).
        api.MapGet(GatewayRoutes.PrintServerCustomPrinterProperty, () => Ok(settings.Gateway.CustomPrinterProperties.Select((p, i) => new PrintServerCustomPrinterProperty
        {
            Index = i + 1,
            Name = p.Name,
            IconKey = p.Name,
            IconUri = new Uri(authority.Issuer.TrimEnd('/') + GatewayRoutes.PrintServerCustomPrinterPropertyIcon.Replace("{key}", Uri.EscapeDataString(p.Name))),
            IsActive = true,
            Strings = new Dictionary<string, string> { ["en-US"] = p.Text ?? p.Name }
        }).ToList()));
        api.MapGet(GatewayRoutes.PrintServerCustomPrinterPropertyIcon, (string key) =>
        {
            var property = settings.Gateway.CustomPrinterProperties.FirstOrDefault(p => p.Name == key);
            if (property == null)
            {
                return Results.NotFound();
            }
            var file = property.IconFile == null ? null : Path.Combine(AppContext.BaseDirectory, property.IconFile);
            // Without an icon file the icon is a blank placeholder.
            return file != null && File.Exists(file)
                ? Results.File(File.ReadAllBytes(file), "image/png")
                : Results.Text("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\"/>", "image/svg+xml");
        });
    }

    private void MapLocalDelivery(RouteGroupBuilder api)
    {
        // The user's held job, on a printer whose settings allow local delivery, is handed out as it
        // was spooled; "delivered" ends it as printed.
        api.MapGet(GatewayRoutes.LocalDeliveryJobDownload, (HttpContext ctx, string printer, string id) =>
        {
            var job = printServer.FindJob(printer, id);
            if (job == null || !Mine(ctx, job) || !job.IsActive)
            {
                return Error("jobNotFound", $"No active job {id} on {printer}", 404);
            }
            if (printServer.FindPrinter(job.Printer)?.LocalDelivery != true)
            {
                return Error(LocalDeliveryDownloadErrorCode.PrinterNotAuthorizedForLocalDelivery, $"{printer} does not allow local delivery", 403);
            }
            return Results.File(job.Data, "application/octet-stream", job.FileName);
        });
        api.MapPost(GatewayRoutes.LocalDeliveryJob, async Task<IResult> (HttpContext ctx, string printer, string id) =>
        {
            var result = await BodyAsync<ReportLocalDeliveryResultRequest>(ctx.Request);
            var job = printServer.FindJob(printer, id);
            if (job == null || !Mine(ctx, job))
            {
                return Error("jobNotFound", $"No job {id} on {printer}", 404);
            }
            if (result?.ResultType == ReportLocalDeliveryResultRequest.Delivered && job.IsActive)
            {
                job.Status = "Printed";
                job.Ended = DateTimeOffset.UtcNow;
            }
            return Ok(result);
        });
    }

    private void MapAppIntegrations(RouteGroupBuilder api)
    {
        // The apps are those of the settings; a user is registered with an app once posted here.
        AppIntegrationUser UserOf(HttpContext ctx, string appId) =>
            gateway.AppUsers.GetOrAdd((Subject(ctx).Subject, appId), k => new AppIntegrationUser { AppId = k.App, User = k.User });
        AppIntegration? App(string appId) => settings.Gateway.AppIntegrations.FirstOrDefault(a => a.AppId == appId);

        api.MapGet(GatewayRoutes.AppIntegrationUserSettings, (HttpContext ctx) =>
            Ok(settings.Gateway.AppIntegrations.Select(a => new AppIntegrationUserSettings { App = a, User = UserOf(ctx, a.AppId) }).ToList()));
        api.MapPost(GatewayRoutes.AppIntegrationUserSettingsApp, async Task<IResult> (HttpContext ctx, string app) =>
        {
            var request = await BodyAsync<AppIntegrationUserSettingsUpdateRequest>(ctx.Request);
            if (App(app) is not { } integration)
            {
                return Error("appNotFound", $"No app {app}", 404);
            }
            var user = UserOf(ctx, app);
            user.IsRegistered = !string.IsNullOrEmpty(request?.Token);
            return Ok(new AppIntegrationUserSettings { App = integration, User = user });
        });
        api.MapPut(GatewayRoutes.AppIntegrationUserSettingsApp, async Task<IResult> (HttpContext ctx, string app) =>
        {
            var sent = await BodyAsync<AppIntegrationUser>(ctx.Request);
            if (App(app) == null || sent == null)
            {
                return Error("appNotFound", $"No app {app}", 404);
            }
            var user = UserOf(ctx, app);
            user.IsRegistered = sent.IsRegistered;
            return Ok(user);
        });
        api.MapDelete(GatewayRoutes.AppIntegrationUserSettingsApp, (HttpContext ctx, string app) =>
        {
            if (App(app) == null)
            {
                return Error("appNotFound", $"No app {app}", 404);
            }
            var user = UserOf(ctx, app);
            user.IsRegistered = false;
            return Ok(user);
        });
    }

    private void MapVspa(RouteGroupBuilder api)
    {
        // Desktop printer lists are kept per mapping (type, item); a session gets the printers of
        // its terminal, its user and its groups. A "user" list belongs to the signed-in user, so it
        // is kept under the token's subject whatever item is sent.
        (string, string) KeyOf(HttpContext ctx, string type, string item) => (type, type == "user" ? Subject(ctx).Subject : item);
        api.MapPost(GatewayRoutes.VspaSession, async Task<IResult> (HttpContext ctx) =>
        {
            var session = await BodyAsync<VspaAddSessionRequest>(ctx.Request);
            var keys = new[] { ("terminal", session?.Terminal ?? ""), ("user", Subject(ctx).Subject) }
                .Concat((session?.UserGroups ?? []).Select(g => ("group", g)));
            return Ok(keys.SelectMany(k => gateway.VspaPrinters.TryGetValue(k, out var list)
                    ? list.Select(p => (Key: k, Printer: p)) : [])
                .GroupBy(x => (x.Printer.Server, x.Printer.PrinterName))
                .Select(g => new VspaSessionPrinter
                {
                    PrinterName = g.Key.PrinterName,
                    Server = g.Key.Server,
                    Url = printServer.IppUrl(g.Key.PrinterName),
                    IsDefault = g.Any(x => x.Printer.IsDefault),
                    Sources = g.Select(x => new VspaSessionPrinterSource { Type = x.Key.Item1, Item = x.Key.Item2 }).ToList()
                }).ToList());
        });
        api.MapPost(GatewayRoutes.VspaDesktopPrinterList, async Task<IResult> (HttpContext ctx) =>
        {
            var update = await BodyAsync<VspaDesktopPrinterListUpdate>(ctx.Request);
            if (update == null)
            {
                return Results.BadRequest();
            }
            var list = gateway.VspaPrinters.GetOrAdd(KeyOf(ctx, update.Type, update.Item), _ => []);
            lock (list)
            {
                foreach (var p in update.Printers)
                {
                    list.RemoveAll(e => e.Server == p.Server && e.PrinterName == p.PrinterName);
                    if (update.Operation == VspaDesktopPrinterListOperation.Add)
                    {
                        if (p.IsDefault)
                        {
                            list.ForEach(e => e.IsDefault = false);
                        }
                        list.Add(p);
                    }
                }
            }
            return Ok(update);
        });
        api.MapPost(GatewayRoutes.VspaDesktopPrinterDefault, async Task<IResult> (HttpContext ctx) =>
        {
            var update = await BodyAsync<VspaDesktopPrinterDefaultUpdate>(ctx.Request);
            if (update == null)
            {
                return Results.BadRequest();
            }
            var list = gateway.VspaPrinters.GetOrAdd(KeyOf(ctx, update.Type, update.Item), _ => []);
            lock (list)
            {
                list.ForEach(e => e.IsDefault = e.Server == update.Server && e.PrinterName == update.PrinterName);
                if (!list.Any(e => e.IsDefault))
                {
                    list.Add(new VspaPrinterRequest { Server = update.Server, PrinterName = update.PrinterName, IsDefault = true });
                }
            }
            return Ok(update);
        });
    }

    private void MapBroker(RouteGroupBuilder api)
    {
        // A registered service asks to be a broker; the settings say whether requests are approved.
        api.MapGet(GatewayRoutes.PpmBrokerRegister, (HttpContext ctx) =>
            Device(ctx) is { } device && gateway.Brokers.TryGetValue(device, out var broker)
                ? Ok(broker)
                : Error("notYetRegistered", "Not registered as a broker", 404));
        api.MapPost(GatewayRoutes.PpmBrokerRegister, (HttpContext ctx) =>
        {
            if (Device(ctx) is not { } device)
            {
                return Error("notYetRegistered", "The client belongs to no registered service", 404);
            }
            var approve = settings.Gateway.ApproveBrokers;
            var broker = gateway.Brokers.GetOrAdd(device, _ => new PpmBroker
            {
                DeviceId = device,
                Device = new DeviceLogin { Subject = device, Name = device },
                Requester = Subject(ctx).Subject,
                RequestedAt = DateTime.UtcNow,
                IsPending = !approve,
                IsApproved = approve,
                ReviewedAt = approve ? DateTime.UtcNow : null,
                Reviewer = approve ? "settings" : null!,
                Network = device
            });
            return Ok(broker);
        });

        // An approved broker deploys the print server's MFPs (pull-print printers) by hand; each one
        // not yet registered is pending, with the code it shows in GET /stub/mfp.
        api.MapGet(GatewayRoutes.MfpClientCodeManual, (HttpContext ctx) =>
        {
            if (Device(ctx) is not { } device || !gateway.Brokers.TryGetValue(device, out var broker) || !broker.IsApproved)
            {
                return Error("notYetRegistered", "Not an approved broker", 403);
            }
            return Ok(PendingMfps().Select(p => new MfpCodeRequest
            {
                DeviceUniqueId = p.Name,
                PrinterName = p.Name,
                Server = settings.PrintServer.ServerId,
                ManualDeployment = true,
                Network = broker.Network,
                DeploymentId = gateway.MfpCodes[p.Name]
            }).ToList());
        });
        api.MapPost(GatewayRoutes.MfpClientCodeManual, async Task<IResult> (HttpContext ctx) =>
        {
            var request = await BodyAsync<MfpManualRegistrationRequest>(ctx.Request);
            var mfp = PendingMfps().FirstOrDefault(p => p.Name == request?.DeviceUniqueId);
            if (mfp == null || gateway.MfpCodes[mfp.Name] != request!.Code)
            {
                return Error("invalidCode", "No pending MFP with that code", 400);
            }
            var client = new StubClient($"mfp-{mfp.Name.ToLowerInvariant()}-{gateway.NextId()}", Convert.ToBase64String(RandomNumberGenerator.GetBytes(24)), "mfp");
            authority.AddClient(client);
            gateway.MfpClients[mfp.Name] = client.ClientId;
            var reference = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            var response = new MfpRegistrationResponse
            {
                ClientSecret = client.ClientSecret,
                PrinterName = mfp.Name,
                MfpProxyUrl = new Uri(authority.Issuer.TrimEnd('/') + GatewayRoutes.MfpRouter),
                MfpShortProxyUrl = new Uri(authority.Issuer.TrimEnd('/') + GatewayRoutes.MfpShortRouter.Replace("{token}", reference)),
                ReferenceToken = reference
            };
            response.GrantTypes.Add(request.UseDeviceFlow ? "urn:ietf:params:oauth:grant-type:device_code" : "client_credentials");
            return Ok(response);
        });
    }

    private List<StubPrinterSettings> PendingMfps()
    {
        var pending = printServer.Printers.Where(p => p.PullPrint && !gateway.MfpClients.ContainsKey(p.Name)).ToList();
        pending.ForEach(p => gateway.MfpCodes.GetOrAdd(p.Name, _ => RandomNumberGenerator.GetInt32(100000, 1000000).ToString()));
        return pending;
    }

    private void MapDsr(RouteGroupBuilder api)
    {
        // A job printed to a personal queue waits here as a ticket, and as a GTWYDSR job under the
        // ticket's global id on the personal queue, until a "dsr" notification releases it to a
        // printer (or "dsrCancel", a cancel of the job or a local release ends it); the service
        // reports back how it went.
        api.MapPost(GatewayRoutes.DirectSecureRelease, async Task<IResult> (HttpContext ctx) =>
        {
            var request = await BodyAsync<DirectSecureReleaseTicketRequest>(ctx.Request);
            var queue = printServer.FindPrinter(request?.PersonalQ);
            if (queue is not { PersonalQ: true })
            {
                return Error("invalidPersonalQ", $"{request?.PersonalQ} is not a personal queue", 400);
            }
            var subject = Subject(ctx);
            var user = subject.IsUser ? subject.Subject : request!.Username;
            var job = printServer.AddJob(queue.Name, DsrOrigin, [], j =>
            {
                j.Owner = user;
                j.FileName = request!.Filename;
                j.DataType = request.DataType;
                j.Copies = request.Copies;
                j.Color = request.IsColor;
                j.Duplex = request.IsDuplex;
                j.Delegate = request.Delegates;
                j.Size = (int)request.Bytes;
            });
            var response = new DirectSecureReleaseTicketResponse
            {
                User = user,
                PersonalQ = queue.Name,
                GlobalId = job.GlobalId,
                DeviceId = Device(ctx)!,
                QTime = request!.QueueTime ?? settings.Gateway.DsrQueueTimeHours,
                Retain = request.RetainTime ?? 0,
                Ticket = Convert.ToHexString(RandomNumberGenerator.GetBytes(16))
            };
            gateway.DsrTickets[response.GlobalId] = new DsrTicket(request, response);
            return Ok(response);
        });
        api.MapPost(GatewayRoutes.DirectSecureReleaseStatus, async Task<IResult> (HttpContext ctx) =>
        {
            var report = await BodyAsync<DirectSecureReleaseStatusReport>(ctx.Request);
            if (report?.ReleaseNotificationId == null || !gateway.DsrReleases.TryGetValue(report.ReleaseNotificationId, out var release))
            {
                return Error("notificationNotFound", "No such release notification", 404);
            }
            foreach (var job in report.Jobs)
            {
                var status = release.Jobs.FirstOrDefault(j => j.GlobalId == job.GlobalId);
                if (status == null)
                {
                    continue;
                }
                (status.Status, status.ErrorCode, status.ErrorDescription) = (job.Status, job.ErrorCode, job.ErrorDescription);
                (status.PrintedBytes, status.PrintedPages, status.PrintedDuplex, status.PrintedColor) = (job.PrintedBytes, job.PrintedPages, job.PrintedDuplex, job.PrintedColor);
                status.LastResponseTime = DateTime.UtcNow;
                if (gateway.DsrTickets.TryGetValue(job.GlobalId, out var ticket))
                {
                    ticket.Status = job.Status;
                    if (job.Status == DirectSecureReleaseStatus.Completed)
                    {
                        EndDsrJob(ticket, "Printed");
                    }
                }
            }
            return Ok(report);
        });
        // The service posts its local releases to this path under GatewayRoutes.LocalReleaseComplete.
        api.MapPost("/" + GatewayRoutes.LocalReleaseComplete + "/complete", async Task<IResult> (HttpContext ctx) =>
        {
            var request = await BodyAsync<LocalReleaseCompleteRequest>(ctx.Request);
            if (request?.Ticket?.GlobalId == null || !gateway.DsrTickets.TryGetValue(request.Ticket.GlobalId, out var ticket))
            {
                return Error("jobNotFound", "No such ticket", 404);
            }
            ticket.Status = "localRelease";
            EndDsrJob(ticket, "Printed");
            return Ok(request.Ticket);
        });
    }

    /// <summary>
    /// The data of a "dsr" notification, {"globalId": ..., "printer": ...}: the ticket's job is
    /// released to that print server printer, sent over LPR to the stand-in's LPR queue.
    /// </summary>
    private JsonNode? DsrRelease(string id, JsonNode? data)
    {
        var globalId = (string?)data?["globalId"];
        var printer = printServer.FindPrinter((string?)data?["printer"]);
        if (globalId == null || printer == null || !gateway.DsrTickets.TryGetValue(globalId, out var ticket))
        {
            return null;
        }
        gateway.DsrReleases[id] = new DirectSecureReleaseStatus
        {
            Id = id,
            User = ticket.Response.User,
            PersonalQ = ticket.Response.PersonalQ,
            Printer = printer.Name,
            Jobs = [new DirectSecureReleaseJobStatus { DeviceId = ticket.Response.DeviceId, GlobalId = globalId, Status = DirectSecureReleaseStatus.NotificationSent }]
        };
        ticket.Status = DirectSecureReleaseStatus.NotificationSent;
        return JsonSerializer.SerializeToNode(new SecurePrintJobReleaseEvent
        {
            Id = id,
            DeviceId = ticket.Response.DeviceId,
            User = ticket.Response.User,
            PersonalQ = ticket.Response.PersonalQ,
            Printer = printer.Name,
            PrinterHost = "127.0.0.1",
            PrinterPort = settings.PrintServer.LprPort,
            CommType = "TCPIP/LPD",
            RemoteQueue = printer.Name,
            TcpFamily = "AF_INET",
            Jobs = [new SecurePrintReleasedJob { DeviceId = ticket.Response.DeviceId, GlobalId = globalId }],
            TimeReceived = DateTime.UtcNow
        }, Json);
    }

    /// <summary>The data of a "dsrCancel" notification, {"globalId": ...}: the ticket is canceled.</summary>
    private JsonNode? DsrCancel(JsonNode? data)
    {
        var globalId = (string?)data?["globalId"];
        if (globalId == null || !gateway.DsrTickets.TryGetValue(globalId, out var ticket))
        {
            return null;
        }
        ticket.Status = DirectSecureReleaseStatus.Canceled;
        EndDsrJob(ticket, "Cancelled");
        return JsonSerializer.SerializeToNode(new DirectSecureReleaseCancelEvent
        {
            GlobalId = globalId,
            PersonalQ = ticket.Response.PersonalQ,
            DeviceId = ticket.Response.DeviceId
        }, Json);
    }

    /// <summary>Ends the ticket's job on its personal queue, if it still waits.</summary>
    private void EndDsrJob(DsrTicket ticket, string status)
    {
        if (printServer.FindJob(ticket.Response.PersonalQ, ticket.Response.GlobalId) is { } job)
        {
            printServer.EndJob(job, status);
        }
    }
}
