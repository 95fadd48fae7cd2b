using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Logging;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// Removes one printer with the current user's rights, trying the allowed ways in turn and
/// reporting failure instead of throwing.
/// </summary>
[SupportedOSPlatform("windows")]
public class PrinterDeleter
{
    public string PrinterName { get; }

    public PrinterDeleter(string printerName)
    {
        PrinterName = printerName;
    }

    /// <summary>
    /// A name of the form \\server\printer is a connection. It is only ever removed as a
    /// connection, because deleting it as a printer would delete the queue on the server.
    /// </summary>
    public bool IsConnection => PrinterName.StartsWith(@"\\", StringComparison.Ordinal);

    public PrinterDeleterResults TryToDeletePrinter(DeletePrinterMethods methods)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        var result = new PrinterDeleterResults();

        if (IsConnection)
        {
            if (methods.HasFlag(DeletePrinterMethods.DeletePrinterConnection) && TryDeleteConnection())
            {
                result.IsRemoved = true;
                result.HowRemoved = DeletePrinterMethods.DeletePrinterConnection;
            }
        }
        else if (methods.HasFlag(DeletePrinterMethods.DeletePrinter) && TryDeleteLocalPrinter(methods.HasFlag(DeletePrinterMethods.PurgeJobs)))
        {
            result.IsRemoved = true;
            result.HowRemoved = DeletePrinterMethods.DeletePrinter;
        }

        return result;
    }

    private bool TryDeleteConnection()
    {
        if (Printer.DeletePrinterConnection(PrinterName))
            return true;

        Log.Warn($"Could not delete printer connection '{PrinterName}' (error {Marshal.GetLastWin32Error()})");
        return false;
    }

    private bool TryDeleteLocalPrinter(bool purgeJobs)
    {
        try
        {
            using var printer = new Printer(PrinterName, AccessMask.PrinterAllAccess);
            if (purgeJobs)
            {
                try
                {
                    printer.Purge();
                }
                catch (Win32PrintException e)
                {
                    // The deletion is still attempted; it then completes once the jobs are done.
                    Log.Warn($"Could not purge jobs of printer '{PrinterName}': {e.Message}");
                }
            }
            printer.Delete();
            return true;
        }
        catch (Win32PrintException e)
        {
            Log.Warn($"Could not delete printer '{PrinterName}': {e.Message}");
            return false;
        }
    }
}
