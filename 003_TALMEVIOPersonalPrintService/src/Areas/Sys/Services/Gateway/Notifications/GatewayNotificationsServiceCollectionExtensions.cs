using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

/// <summary>
/// Registration of the Gateway notification listeners, monitors and handlers.
/// </summary>
public static class GatewayNotificationsServiceCollectionExtensions
{
    public static IServiceCollection AddGatewayNotifications(this IServiceCollection services)
    {
        // Handlers are matched to a notification by their Type; the processor picks the first.
        services.AddTransient<IGatewayNotificationProcessor, GatewayNotificationProcessor>()
            .AddTransient<IGatewayNotificationHandler, DsrNotificationHandler>()
            .AddTransient<IGatewayNotificationHandler, DsrCancelHandler>()
            .AddTransient<IGatewayNotificationHandler, MessageNotificationHandler>();

        // MFP deployments go through the Windows deployment service client.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            services.AddTransient<IGatewayNotificationHandler, MfpDeploymentHandler>();
        }

        // The provider picks the listener whose Method matches the configured transport.
        services.AddTransient<IGatewayNotificationListenerProvider, GatewayNotificationListenerProvider>()
            .AddTransient<IGatewayNotificationListener, EomNotificationServiceListener>()
            .AddTransient<IGatewayNotificationListener, GatewaySignalRNotificationListener>();

        // The SignalR listener hands its events to the same monitor instance the host runs.
        services.AddSingleton<GatewaySignalRNotificationMonitor>();
        services.AddHostedService(sp => sp.GetRequiredService<GatewaySignalRNotificationMonitor>());
        services.AddHostedService<EomNotificationServiceMonitor>();

        return services;
    }
}
