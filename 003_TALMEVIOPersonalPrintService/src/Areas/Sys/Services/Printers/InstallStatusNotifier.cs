using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.AspNetCore.SignalR;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Sends printer install status to the connected user services through the user service hub.
/// </summary>
internal class InstallStatusNotifier : IInstallStatusNotifier
{
    private readonly IHubContext<UserServiceHub, IUserServiceClient> _hubContext;

    public InstallStatusNotifier(IHubContext<UserServiceHub, IUserServiceClient> hubContext)
    {
        _hubContext = hubContext;
    }

    public Task NotifyStatusAsync(ManagedPrinterInstall install, PrinterAddStatusEvent status)
        => _hubContext.Clients.All.InstallStatusChangedAsync(install, status);

    public Task NotifyLogEventAsync(ManagedPrinterInstall install, PrinterInstallLogEntry entry)
        => _hubContext.Clients.All.InstallLogEventAsync(install, entry);

    public Task NotifyInstallCompleteAsync(ManagedPrinterInstall install)
        => _hubContext.Clients.All.InstallCompleteAsync(install);

    public Task NotifyUninstallCompleteAsync(ManagedPrinterInstall uninstall)
        => _hubContext.Clients.All.UninstallCompleteAsync(uninstall);
}
