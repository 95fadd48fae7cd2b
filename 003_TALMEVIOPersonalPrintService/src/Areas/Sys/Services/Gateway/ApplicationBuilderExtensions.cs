/*
 * Subscribes at startup to changes in the gateway client configuration and reacts on background
 * tasks tied to the host's stopping token. Nothing happens while the gateway is disabled. A
 * cleared configuration sends a logout to every connected user-service hub client. Any other
 * change starts a broker status check, and a new registration also runs a system update.
 */
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Broker;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using Microsoft.AspNetCore.SignalR;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

public static class ApplicationBuilderExtensions
{
    public static IApplicationBuilder UseGatewaySystemServiceClient(this IApplicationBuilder app)
    {
        // These services are resolved once from the root provider when the extension runs, and the
        // handler keeps using those instances for every later event.
        var lifetime = app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>();
        var logger = app.ApplicationServices.GetRequiredService<ILogger<IGatewayClientConfigProvider>>();
        var gatewayInteraction = app.ApplicationServices.GetRequiredService<ISystemServiceGatewayInteraction>();
        var brokerService = app.ApplicationServices.GetRequiredService<IGatewayBrokerService>();
        var provider = app.ApplicationServices.GetRequiredService<IGatewayClientConfigProvider>();
        provider.ClientConfigurationChanged += (sender, e) =>
        {
            if (!gatewayInteraction.IsGatewayEnabled())
            {
                return;
            }

            if (e.Config == null)
            {
                // The handler returns at once, and exceptions inside the task are not observed
                // here; the token only stops the task from starting if shutdown has already begun.
                _ = Task.Run(async () =>
                {
                    logger.LogWarning("Gateway configuration cleared - sending logout request to active clients");
                    var userServiceHub = app.ApplicationServices.GetRequiredService<IHubContext<UserServiceHub, IUserServiceClient>>();
                    await userServiceHub.Clients.All.LogoutAsync();
                }, lifetime.ApplicationStopping);
                return;
            }

            // This runs for every non-null configuration, new or updated; its Task.Run has no
            // token, but the check itself receives ApplicationStopping.
            _ = Task.Run(async () => await brokerService.CheckBrokerStatusAsync(lifetime.ApplicationStopping));
            if (e.IsNewRegistration)
            {
                _ = Task.Run(async () =>
                {
                    logger.LogInformation("Gateway configuration established - Running update");
                    var systemUpdater = app.ApplicationServices.GetRequiredService<TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers.ISystemUpdater>();
                    await systemUpdater.UpdateAsync(lifetime.ApplicationStopping);
                }, lifetime.ApplicationStopping);
            }
        };

        return app;
    }
}
