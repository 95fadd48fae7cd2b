/*
 * Runs as a hosted background loop that serves one named pipe and reads the driver utility's
 * space-separated status messages, one client at a time. Each connection gets its own service
 * scope for the default-printer manager. It remembers the last printer name it was given and
 * whether the user's current default printer was deleted. When the client closes after a completed
 * status, it makes the remembered printer the default. A "065" message sets a default immediately
 * instead, and "999" ends the connection's handling at once.
 */
using System.Buffers;
using System.IO.Pipes;
using TALMEVIO.CommandLine;
using TALMEVIO.Extensions;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using Microsoft.Extensions.Hosting;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

[SupportedOSPlatform("windows")]
public class DrvxStatusMonitor : BackgroundService
{
    private readonly ILogger<DrvxStatusMonitor> _logger;
    private readonly IServiceScopeFactory _scopeFactory;

    /// <summary>
    /// Used both for the pipe's in and out buffers and for the size of the rented read buffer, so
    /// each read holds at most this many bytes of one message.
    /// </summary>
    private const int BufferSize = 4096;

    public DrvxStatusMonitor(ILogger<DrvxStatusMonitor> logger, IServiceScopeFactory scopeFactory)
    {
        _logger = logger;
        _scopeFactory = scopeFactory;
        // when running on a remote client, this need to be user specific
        PipeName = $"drvs{System.Diagnostics.Process.GetCurrentProcess().SessionId}";
    }

    public string PipeName { get; internal set; }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        _logger.WithProperty("pipeName", PipeName).LogDebug("Initializing DRVX status monitor pipe");
        bool firstFailure = true;
        NamedPipeServerStream? pipeServer = null;
        // A pipe server is created once and reused across connections; it is rebuilt only while
        // creating it keeps failing.
        while (!stoppingToken.IsCancellationRequested)
        {
            if (pipeServer == null)
            {
                try
                {
                    pipeServer = new NamedPipeServerStream(
                        PipeName,
                        PipeDirection.In,
                        1, // maxconn
                        PipeTransmissionMode.Message,
                        PipeOptions.None,
                        BufferSize,
                        BufferSize);
                }
                catch (Exception ex)
                {
                    // Only the first creation failure is logged, so a pipe name held by another
                    // instance does not flood the log during the 30-second retries.
                    if (firstFailure)
                    {
                        _logger.LogError(ex, "Failed to initialize DRVX status monitor pipe server - Ensure another instance is not running");
                    }
                    firstFailure = false;
                    await Task.Delay(TimeSpan.FromSeconds(30), stoppingToken);
                    continue;
                }
            }

            try
            {
                await pipeServer.WaitForConnectionAsync(stoppingToken).ConfigureAwait(false);
                await ProcessClientAsync(pipeServer, stoppingToken).ConfigureAwait(false);
                // if we make it here, processing is complete - disconnect and wait for next connection
                pipeServer.Disconnect();
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DRVX status monitor pipe error");
            }
            finally
            {
                // After an error the pipe may still be connected, and a named pipe server must be
                // disconnected before it can wait for the next client.
                if (pipeServer.IsConnected)
                {
                    pipeServer.Disconnect();
                }
            }
        }

        if (pipeServer != null)
        {
            await pipeServer.DisposeAsync();
        }
    }

    private async Task ProcessClientAsync(NamedPipeServerStream pipeServer, CancellationToken cancellationToken)
    {
        // Starting with an empty array lets the finally block tell whether a buffer was rented, so
        // an exception before renting returns nothing to the pool.
        byte[] buffer = [];
        try
        {
            // The default printer is read once per connection, so a deletion is compared with the
            // default as it was when the client connected.
            string defaultPrinter = WindowsDefaultPrinter.GetFromRegistry();
            _logger.WithProperty("defaultPrinter", defaultPrinter)
                .LogInformation("Received DRVX status monitor connection");
            
            buffer = ArrayPool<byte>.Shared.Rent(BufferSize);
            bool receivedComplete = false;
            string printerName = string.Empty;
            bool setDefaultPrinter = false;

            await using var scope = _scopeFactory.CreateAsyncScope();
            var defaultPrinterMgr = scope.ServiceProvider.GetRequiredService<IDefaultPrinterManager>();
            
            while (true)
            {
                // A read of 0 bytes means the client closed the pipe, which ends the message loop
                // and moves on to the completion check.
                int bytesRead = await pipeServer.ReadAsync(buffer, cancellationToken).ConfigureAwait(false);
                if (bytesRead == 0)
                {
                    break;
                }

                // Trailing NUL bytes are stripped so a zero-terminated message does not carry NULs
                // into the last argument; for example, "030 X" followed by two zeros decodes as
                // "030 X".
                while (bytesRead > 0 && buffer[bytesRead - 1] == 0)
                {
                    bytesRead--;
                }
                string message = System.Text.Encoding.ASCII.GetString(buffer.AsSpan(0, bytesRead));
                // The split uses count 2, so only the first space separates the code; for "100
                // \"My Printer\" extra", the code is "100" and "\"My Printer\" extra" is passed to
                // the command-line splitter.
                string[] messageParts = message.Split([' '], count: 2);
                string statusCode = messageParts[0];
                string argString = messageParts.Length > 1 ? messageParts[1] : string.Empty;
                var args = CommandLineUtils.SplitCommandLine(argString).ToList();

                _logger.WithProperty("statusCode", statusCode)
                    .WithProperty("args", args)
                    .LogTrace("Received DRVX status message");
                
                switch (statusCode)
                {
                    case "000":
                    case "100":
                        // printer name
                        printerName = args.FirstOrDefault() ?? string.Empty;
                        break;
                    case "030":
                        // delete printer
                        string? printerBeingDeleted = args.FirstOrDefault();
                        // This only sets a flag; the replacement default is chosen after the
                        // client finishes, from whichever printer name was last received, whether
                        // it came before or after this message.
                        if (! string.IsNullOrEmpty(printerBeingDeleted) && printerBeingDeleted == defaultPrinter)
                        {
                            _logger.WithProperty("defaultPrinter", defaultPrinter)
                                .LogInformation("Detected deletion of current default printer");
                            setDefaultPrinter = true;
                        }
                        else
                        {
                            _logger.WithProperty("printerName", printerBeingDeleted)
                                .WithProperty("defaultPrinter", defaultPrinter)
                                .LogDebug("Deleted printer is not the user's default");
                        }
                        break;
                    case "065":
                        // Sets a printer as the default printer.
                        if (! string.IsNullOrEmpty(args.FirstOrDefault()))
                        {
                            string printer = args.FirstOrDefault()!;
                            bool success = await defaultPrinterMgr.SetDefaultPrinterAsync(printer);
                            if (! success)
                            {
                                // A failed attempt gets one retry after 3 seconds, and the retry's
                                // result is ignored.
                                await Task.Delay(TimeSpan.FromSeconds(3), cancellationToken).ConfigureAwait(false);
                                await defaultPrinterMgr.SetDefaultPrinterAsync(printer);
                            }
                        }
                        break;
                    case "070":
                    case "170":
                    case "1000":
                    case "1100":
                    case "1001":
                    case "1002":
                    case "1003":
                    case "1004":
                    case "1005":
                        // completed || aborted
                        receivedComplete = true;
                        break;
                    case "999":
                        // DRVX is shutting down - no further requests expected
                        _logger.LogDebug("Received shutdown status");
                        // The early return skips the completion check and any pending
                        // default-printer change, while the finally block still returns the
                        // buffer.
                        return;
                }
            }

            if (! receivedComplete)
            {
                _logger.LogWarning("DRVX status connection dropped without receiving completed status");
                return;
            }
            _logger.LogInformation("DRVX status connection completed");
            // Example: the default is "A", the client sends "030 A", "100 B", "070", then closes,
            // and "B" becomes the default; without the "070" the warning above fires and nothing
            // changes.
            if (setDefaultPrinter && ! string.IsNullOrEmpty(printerName))
            {
                await defaultPrinterMgr.SetDefaultPrinterAsync(printerName);
                _logger.WithProperty("printerName", printerName).LogInformation("Setting default printer");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while processing DRVX status messages");
        }
        finally
        {
            if (buffer.Length > 0)
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }
        }
    }
}
