// Starts the stand-ins for the outside servers the program talks to, each on its own 127.0.0.1 port
// from appsettings.json: the print server (SOAP + IPP over HTTP, LPR queue), the cloud gateway
// (REST, OIDC authority, SignalR hub), the Director back end, the migration web service and
// Microsoft's sign-in (behind its proxy).
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Stubs;
using TALMEVIO.Stubs.Director;
using TALMEVIO.Stubs.Gateway;
using TALMEVIO.Stubs.MicrosoftLogin;
using TALMEVIO.Stubs.Migration;
using TALMEVIO.Stubs.PrintServer;

// Settings and policy files are read next to the program, whatever the current directory.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var settings = builder.Configuration.GetSection("Stubs").Get<StubSettings>() ?? new StubSettings();
settings.Gateway.Configuration = ConfigurationJson.ToJson(builder.Configuration.GetSection("Stubs:Gateway:Configuration")) as JsonObject ?? new JsonObject();
// Read as the gateway API reads them, so that an Azure app keeps its client id and tenant.
settings.Gateway.AppIntegrations = ConfigurationJson.ToJson(builder.Configuration.GetSection("Stubs:Gateway:AppIntegrations"))
    ?.Deserialize<List<AppIntegration>>(DefaultJsonObjectSerializer.GetDefaultOptions()) ?? new();
int printPort = settings.PrintServer.HttpPort, gatewayPort = settings.Gateway.Port,
    directorPort = settings.Director.Port, migrationPort = settings.Migration.Port, microsoftPort = settings.MicrosoftLogin.Port;

builder.WebHost.ConfigureKestrel(kestrel =>
{
    foreach (var port in new[] { printPort, directorPort, migrationPort })
    {
        kestrel.Listen(IPAddress.Loopback, port);
    }
    kestrel.Listen(IPAddress.Loopback, gatewayPort, listen =>
    {
        if (settings.Gateway.Https)
        {
            listen.UseHttps(GatewayCertificate.LoadOrCreate(settings.Gateway.CertificatePath));
        }
    });
    kestrel.Listen(IPAddress.Loopback, microsoftPort, listen =>
        listen.UseHttps(GatewayCertificate.LoadOrCreate(settings.MicrosoftLogin.CertificatePath, MicrosoftLoginEndpoints.Host, "Microsoft sign-in")));
    kestrel.Limits.MaxRequestBodySize = null;
});

builder.Services.AddSingleton(settings);
builder.Services.AddSingleton<PrintServerState>();
builder.Services.AddSingleton<SoapEndpoint>();
builder.Services.AddSingleton<IppEndpoint>();
builder.Services.AddSingleton<VmcfxEndpoint>();
builder.Services.AddHostedService<LprHostedService>();
builder.Services.AddHostedService<DeviceListener>();
builder.Services.AddSingleton<OidcAuthority>();
builder.Services.AddSingleton(new GatewayState { Configuration = settings.Gateway.Configuration });
builder.Services.AddSingleton<GatewayEndpoints>();
builder.Services.AddSingleton<DirectorEndpoints>();
builder.Services.AddSingleton<MigrationEndpoints>();
builder.Services.AddSingleton<MicrosoftLoginEndpoints>();
builder.Services.AddHostedService(s => s.GetRequiredService<MicrosoftLoginEndpoints>());
builder.Services.AddSignalR();

var app = builder.Build();

// Each role answers only on its own port.
void Role(int port, Action<IEndpointRouteBuilder> map) =>
    app.MapWhen(ctx => ctx.Connection.LocalPort == port, branch =>
    {
        branch.UseRouting();
        branch.UseEndpoints(map);
    });

Role(printPort, e =>
{
    // One URL serves the print server's protocols and its web forms; the content type tells them apart.
    e.MapPost("/{**path}", (HttpContext ctx) => ctx.Request.ContentType?.StartsWith("application/ipp", StringComparison.OrdinalIgnoreCase) == true
        ? ctx.RequestServices.GetRequiredService<IppEndpoint>().HandleAsync(ctx)
        : ctx.Request.ContentType?.StartsWith("text/plain", StringComparison.OrdinalIgnoreCase) == true
        ? ctx.RequestServices.GetRequiredService<VmcfxEndpoint>().HandleAsync(ctx)
        : ctx.RequestServices.GetRequiredService<SoapEndpoint>().HandleAsync(ctx));
    e.MapGet("/vmcfx/customize.usrprops.js", () => app.Services.GetRequiredService<VmcfxEndpoint>().UserProperties());
    // Stand-in administration: list, add or replace, and remove printers.
    var state = app.Services.GetRequiredService<PrintServerState>();
    e.MapGet("/stub/printers", () => Results.Json(state.Printers));
    e.MapPost("/stub/printers", (StubPrinterSettings printer) =>
    {
        state.AddOrUpdatePrinter(printer);
        return Results.Json(new { printer.Name, IppUrl = state.IppUrl(printer.Name) });
    });
    e.MapDelete("/stub/printers/{name}", (string name) => state.RemovePrinter(name) ? Results.NoContent() : Results.NotFound());
    e.MapGet("/stub/jobs", () => Results.Json(state.Jobs(_ => true).Select(j => new
    {
        j.Id, j.GlobalId, j.Printer, j.Owner, j.FileName, j.Origin, j.Status, Bytes = j.Size ?? j.Data.Length, j.Created
    })));
});
Role(gatewayPort, e => app.Services.GetRequiredService<GatewayEndpoints>().Map(e));
Role(directorPort, e => app.Services.GetRequiredService<DirectorEndpoints>().Map(e));
Role(migrationPort, e => app.Services.GetRequiredService<MigrationEndpoints>().Map(e));
Role(microsoftPort, e => app.Services.GetRequiredService<MicrosoftLoginEndpoints>().Map(e));

app.Logger.LogInformation("Print server SOAP+IPP http://127.0.0.1:{Print}, LPR 127.0.0.1:{Lpr}, gateway {Gateway}, Director http://127.0.0.1:{Director}, migration http://127.0.0.1:{Migration}, Microsoft sign-in through proxy http://127.0.0.1:{Proxy}",
    printPort, settings.PrintServer.LprPort, app.Services.GetRequiredService<OidcAuthority>().Issuer, directorPort, migrationPort, settings.MicrosoftLogin.ProxyPort);
app.Run();
