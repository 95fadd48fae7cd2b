using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TALMEVIO.Gateway.API.Models.Capabilities;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.Stubs;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// The user service as it is built in ServerX mode (users log on against the print server), from
/// the program's configuration with Login:AuthenticationMethod ServerX and ServerXUrl set.
/// </summary>
[Collection(ServiceCollection.Name)]
public class ServerXModeTests
{
    [Fact]
    public void AuthenticationService_OffersCredentialSignOnAndLogoff()
    {
        using var host = BuildUserServiceHost(new Uri("http://127.0.0.1:1/"));
        using var scope = host.Services.CreateScope();
        var authentication = scope.ServiceProvider.GetRequiredService<IAuthenticationService>();

        Assert.True(authentication.IsCredentialSignOnSupported);
        Assert.True(authentication.IsLogoffSupported);
    }

    [Theory]
    [InlineData("0103000C")]
    [InlineData("0103000D", SupportedFeature.JobsFromAllNodes, SupportedFeature.JobsFromAllPrinters, SupportedFeature.SortJobs)]
    public async Task SupportedFeatures_FollowThePrintServerVersion(string fixLevel, params string[] expected)
    {
        var settings = new StubSettings();
        settings.PrintServer.FixLevel = fixLevel;
        await using var printServer = await ServiceJobTests.StartPrintServerAsync(settings);
        using var host = BuildUserServiceHost(new Uri($"http://127.0.0.1:{settings.PrintServer.HttpPort}/"));
        using var scope = host.Services.CreateScope();

        var features = await scope.ServiceProvider.GetRequiredService<IPrintServerCapabilities>().GetSupportedFeaturesAsync();

        Assert.Equal(expected, features);
    }

    private static IHost BuildUserServiceHost(Uri serverXUrl)
    {
        var config = ServiceHost.BuildConfiguration([], ServiceLevel.User)
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Login:AuthenticationMethod"] = "ServerX",
                ["ServerXUrl"] = serverXUrl.ToString()
            })
            .Build();
        return ServiceHost.CreateBuilder(config, [])
            .ConfigureWebHost(web => web.UseStartup<UserServiceStartup>())
            .Build();
    }
}
