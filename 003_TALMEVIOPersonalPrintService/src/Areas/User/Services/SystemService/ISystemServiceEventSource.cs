/*
 * Declares a hub of paired events and Notify methods for printer install status, install log
 * entries, printer installs and uninstalls, and session changes. Producers call a Notify method to
 * raise the matching event for subscribers.
 */
using System;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;

public interface ISystemServiceEventSource
{
    event EventHandler<PrinterInstallStatusEvent> InstallStatusChanged;
    void NotifyInstallStatusChanged(PrinterInstallStatusEvent e);
    event EventHandler<PrinterInstallLogEvent> LogEventReceived;
    void NotifyLogEvent(PrinterInstallLogEvent e);
    event EventHandler<PrinterInstalledEvent> PrinterInstalled;
    void NotifyPrinterInstalled(PrinterInstalledEvent e);

    /// <summary>
    /// Uninstalls reuse the same payload type as installs.
    /// </summary>
    event EventHandler<PrinterInstalledEvent> PrinterUninstalled;
    void NotifyPrinterUninstalled(PrinterInstalledEvent e);

    event EventHandler<SessionChangedEvent> SessionChanged;
    void NotifySessionChanged(SessionChangedEvent e);
}
