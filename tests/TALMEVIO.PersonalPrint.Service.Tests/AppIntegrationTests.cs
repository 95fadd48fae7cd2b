using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using IdentityModel.OidcClient;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations;
using TALMEVIO.Stubs;
using TALMEVIO.Stubs.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// App integrations and custom URL scheme sign-in in the running user service.
/// </summary>
[Collection(ServiceCollection.Name)]
public class AppIntegrationTests(ServiceFixture fixture)
{
    [Fact]
    public async Task AzureApp_IsNamedMicrosoftAndOffersSignIn()
    {
        var settings = new AppIntegrationUserSettings
        {
            App = new AzureIntegration { AppId = "onedrive", AppName = "OneDrive", AppType = AppIntegrationType.Azure },
            User = new AppIntegrationUser { AppId = "onedrive", User = "alice" }
        };
        await using var scope = fixture.UserHost.Host.Services.CreateAsyncScope();
        await using var renderer = new HtmlRenderer(scope.ServiceProvider, scope.ServiceProvider.GetRequiredService<ILoggerFactory>());
        var parameters = ParameterView.FromDictionary(new Dictionary<string, object?> { ["Settings"] = settings });

        var (row, dialog) = await renderer.Dispatcher.InvokeAsync(async () =>
            ((await renderer.RenderComponentAsync<AppIntegrationRow>(parameters)).ToHtmlString(),
             (await renderer.RenderComponentAsync<AppRegistrationDialog>(parameters)).ToHtmlString()));

        Assert.Contains(">Microsoft<", row);
        Assert.Contains("login-provider-microsoft", dialog);
    }

    [Fact]
    public async Task CustomUrlSignIn_CompletesWithTheCallbackPostedToTheService()
    {
        // The browser keeps the authorize answer's headers; its Location (the companion's URL scheme,
        // as no redirect_uri is sent) is posted to the service as the companion does.
        var headers = Path.Combine(fixture.Root, "authorize-headers");
        Environment.SetEnvironmentVariable("BROWSER", $"curl -s -o /dev/null -D {headers}");
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var issuer = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(issuer);
        await using var app = builder.Build();
        new OidcAuthority(new StubSettings(), issuer, [new StubClient("app", "", "public")]).Map(app);
        await app.StartAsync();

        var processor = fixture.UserHost.Host.Services.GetRequiredService<OidcCustomUrlLoginProcessor>();
        var login = processor.LoginAsync(new OidcLoginContext(new OidcClientOptions { Authority = issuer, ClientId = "app", Scope = "openid offline_access" }));
        using var wait = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        while (!File.Exists(headers) || !File.ReadAllText(headers).Contains("\r\n\r\n"))
        {
            await Task.Delay(100, wait.Token);
        }
        var callback = File.ReadAllLines(headers).Single(l => l.StartsWith("location:", StringComparison.OrdinalIgnoreCase))[9..].Trim();

        using var client = CommandLineHost.CreateUserServiceClientBuilder(new LocalCommandLineContext(new LoggerFactory())).Build();
        var http = client.Services.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(IUserServiceClient));
        var userService = client.Services.GetRequiredService<IUserServiceUrlProvider>().BlazorUri;
        (await http.PostAsJsonAsync(new Uri(userService, "/api/user/authentication/oidc"), new { url = callback })).EnsureSuccessStatusCode();

        var result = await login.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.StartsWith(new StubSettings().CustomRedirectUri, callback);
        Assert.False(result.LoginResult?.IsError ?? true, result.ErrorDescription);
        Assert.NotEmpty(result.LoginResult!.RefreshToken);
    }
}
