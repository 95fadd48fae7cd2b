using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.IO;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Services.Print;

/// <summary>
/// Sends a downloaded (PDF) file unchanged to a local Windows queue as a RAW spool job, in
/// chunks, reporting the bytes written.
/// </summary>
[SupportedOSPlatform("windows")]
public class WindowsLocalDeliveryService : ILocalDeliveryService
{
    private const int ChunkSize = 81920;

    private readonly ILogger<WindowsLocalDeliveryService> _logger;

    public WindowsLocalDeliveryService(ILogger<WindowsLocalDeliveryService> logger)
    {
        _logger = logger;
    }

    public Task PrintAsync(string path, string printer, string title, IProgress<StreamProgress> progress)
    {
        if (string.IsNullOrEmpty(printer))
        {
            throw new ArgumentException("Invalid printer");
        }

        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException("Invalid file path");
        }

        title ??= Path.GetFileName(path);

        // The spooler calls block, so the job is written on the thread pool.
        return Task.Run(() => Print(path, printer, title, progress));
    }

    private void Print(string path, string printer, string title, IProgress<StreamProgress>? progress)
    {
        using var file = File.OpenRead(path);
        var total = file.Length;
        progress?.Report(new StreamProgress(total, 0));

        if (!OpenPrinter(printer, out var hPrinter, IntPtr.Zero))
        {
            throw new Win32Exception(Marshal.GetLastWin32Error(), $"Could not open printer '{printer}'");
        }

        try
        {
            var docInfo = new DOC_INFO_1 { pDocName = title, pOutputFile = null, pDatatype = "RAW" };
            if (StartDocPrinter(hPrinter, 1, docInfo) == 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Could not start the print job");
            }

            try
            {
                if (!StartPagePrinter(hPrinter))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Could not start the print job page");
                }

                var buffer = new byte[ChunkSize];
                long written = 0;
                int read;
                while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (!WritePrinter(hPrinter, buffer, read, out var chunkWritten) || chunkWritten != read)
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "Could not write the print job");
                    }

                    written += chunkWritten;
                    progress?.Report(new StreamProgress(total, written));
                }

                EndPagePrinter(hPrinter);
            }
            finally
            {
                EndDocPrinter(hPrinter);
            }
        }
        finally
        {
            ClosePrinter(hPrinter);
        }

        _logger.WithProperty("path", path)
            .WithProperty("printer", printer)
            .WithProperty("title", title)
            .LogInformation("Local Delivery job successfully submitted to the Windows spooler");
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private class DOC_INFO_1
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string pDocName = string.Empty;
        [MarshalAs(UnmanagedType.LPWStr)] public string? pOutputFile;
        [MarshalAs(UnmanagedType.LPWStr)] public string pDatatype = "RAW";
    }

    [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool ClosePrinter(IntPtr hPrinter);

    [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOC_INFO_1 di);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool EndDocPrinter(IntPtr hPrinter);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool StartPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool EndPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);
}
