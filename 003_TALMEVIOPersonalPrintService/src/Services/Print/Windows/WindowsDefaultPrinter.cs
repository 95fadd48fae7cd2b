using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;
using TALMEVIO.Win32.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows;

/// <summary>
/// The Windows default printer of the current user: read and set through winspool, read from the
/// user's registry, and carried over to the new name of a managed printer that a driver update
/// renamed (the system updater records the former name as OldBaseName).
/// </summary>
[SupportedOSPlatform("windows")]
internal static class WindowsDefaultPrinter
{
    private const string ManagedPrintersKeyPath =
        @"Software\Example Software, Inc.\VPSX Printer Driver Management\Managed Printers";

    private const string WindowsKeyPath = @"Software\Microsoft\Windows NT\CurrentVersion\Windows";

    [DllImport("winspool.drv", EntryPoint = "SetDefaultPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool SetDefaultPrinter(string pszPrinter);

    /// <summary>
    /// The default printer as winspool reports it; null when there is none.
    /// </summary>
    public static string Get() => Printer.GetDefaultPrinter();

    public static bool Set(string printer) => SetDefaultPrinter(printer);

    /// <summary>
    /// The printer part of HKCU\...\Windows "Device" ("name,winspool,Ne00:"); empty when unset.
    /// </summary>
    public static string GetFromRegistry()
    {
        using var key = Registry.CurrentUser.OpenSubKey(WindowsKeyPath, writable: false);
        var device = key?.GetValue("Device")?.ToString() ?? string.Empty;
        var comma = device.IndexOf(',');
        return comma < 0 ? device : device[..comma];
    }

    /// <summary>
    /// When the default printer is the former name of a managed printer, makes the printer's
    /// current name the default.
    /// </summary>
    public static WindowsDefaultPrinterNameChangeResult CheckForNameChange()
    {
        var defaultPrinter = GetFromRegistry();

        using var managedPrintersKey = Registry.LocalMachine.OpenSubKey(ManagedPrintersKeyPath, writable: false);
        foreach (var name in managedPrintersKey?.GetSubKeyNames() ?? [])
        {
            using var subKey = managedPrintersKey!.OpenSubKey(name, writable: false);
            var oldBaseName = subKey?.GetValue("OldBaseName")?.ToString();
            if (string.IsNullOrEmpty(oldBaseName) || !oldBaseName.Equals(defaultPrinter, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            var newBaseName = subKey!.GetValue("BaseName")?.ToString();
            if (string.IsNullOrEmpty(newBaseName) || newBaseName.Equals(oldBaseName, StringComparison.OrdinalIgnoreCase))
            {
                return new(defaultPrinter, oldBaseName, newBaseName ?? string.Empty, WindowsDefaultPrinterNameChangeResultType.NoNewBaseNameAvailable);
            }

            return new(defaultPrinter, oldBaseName, newBaseName, Set(newBaseName)
                ? WindowsDefaultPrinterNameChangeResultType.SuccessfullyChangedDefaultPrinter
                : WindowsDefaultPrinterNameChangeResultType.FailedToChangeDefaultPrinter);
        }

        return new(defaultPrinter, string.Empty, string.Empty, WindowsDefaultPrinterNameChangeResultType.DefaultPrinterIsNotAnOldBaseName);
    }

    public static void Log(WindowsDefaultPrinterNameChangeResult result, Serilog.ILogger logger)
    {
        var log = logger.ForContext("defaultPrinter", result.DefaultPrinter)
            .ForContext("oldBaseName", result.OldBaseName)
            .ForContext("newBaseName", result.NewBaseName);

        switch (result.ChangeResultType)
        {
            case WindowsDefaultPrinterNameChangeResultType.SuccessfullyChangedDefaultPrinter:
                log.Information("Changed the default printer to the renamed managed printer");
                break;
            case WindowsDefaultPrinterNameChangeResultType.FailedToChangeDefaultPrinter:
                log.Error("Failed to change the default printer to the renamed managed printer");
                break;
            case WindowsDefaultPrinterNameChangeResultType.NoNewBaseNameAvailable:
                log.Warning("The default printer was renamed, but no new name is recorded");
                break;
            default:
                log.Debug("The default printer was not renamed");
                break;
        }
    }
}
