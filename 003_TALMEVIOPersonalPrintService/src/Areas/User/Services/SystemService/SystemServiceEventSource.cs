/*
 * Implements the event hub. Each Notify method raises its event synchronously on the calling
 * thread, with this instance as sender, and does nothing when no handler is subscribed. Two small
 * payload classes pair a managed printer install with either a log entry or an add-status value.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;

public class PrinterInstallLogEvent
{
    public ManagedPrinterInstall Install { get; set; }
    public PrinterInstallLogEntry Entry { get; set; }
}

public class PrinterInstallStatusEvent
{
    public ManagedPrinterInstall Install { get; set; }
    public PrinterAddStatusEvent Status { get; set; }
}

public class SystemServiceEventSource : ISystemServiceEventSource
{
    public event EventHandler<PrinterInstallStatusEvent>? InstallStatusChanged;

    public void NotifyInstallStatusChanged(PrinterInstallStatusEvent e)
    {
        // The null-conditional invoke reads the delegate once, so a handler that unsubscribes
        // concurrently cannot cause a null reference between the check and the call. An exception
        // thrown by a handler propagates to the caller of the Notify method.
        InstallStatusChanged?.Invoke(this, e);
    }

    public event EventHandler<PrinterInstallLogEvent>? LogEventReceived;

    public void NotifyLogEvent(PrinterInstallLogEvent e)
    {
        LogEventReceived?.Invoke(this, e);
    }

    public event EventHandler<PrinterInstalledEvent>? PrinterInstalled;

    public void NotifyPrinterInstalled(PrinterInstalledEvent e)
    {
        PrinterInstalled?.Invoke(this, e);
    }

    /// <summary>
    /// Raised with the same PrinterInstalledEvent payload used for installs.
    /// </summary>
    public event EventHandler<PrinterInstalledEvent>? PrinterUninstalled;

    public void NotifyPrinterUninstalled(PrinterInstalledEvent e)
    {
        PrinterUninstalled?.Invoke(this, e);
    }

    public event EventHandler<SessionChangedEvent>? SessionChanged;

    public void NotifySessionChanged(SessionChangedEvent e)
    {
        SessionChanged?.Invoke(this, e);
    }
}
