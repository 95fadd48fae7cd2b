/*
 * Connects the LPR server to the local print pipeline. For each LPR job it chooses a spool file
 * path, then finds the matching job already queued on a managed local Windows printer, then turns
 * it into a managed print job that is spooled and processed in the background. AllocateJobAsync
 * creates the ManagedLprJob that the other methods need, and RetrieveLocalJobDataAsync fills its
 * Printer and Win32Job. EnqueueJobAsync reads those two values without null checks, so it expects
 * the retrieval to have returned true. To open a local printer handle, the code tries the local
 * name, then a port match, then a port taken from PDM data.
 */
using System.Runtime.Versioning;
using TALMEVIO.LPR;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using TALMEVIO.VPSX.PDM;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;

using Win32Print = Win32.Print;

/// <summary>
/// Handles jobs received from TALMEVIO LPR Server
/// </summary>
[SupportedOSPlatform("windows")]
public class LprQueueProcessor(
    ISpooler spooler,
    IPrinterRepository printerRepository,
    IOptionsMonitor<SystemServiceConfig> systemConfigMonitor,
    IPrintJobProcessor jobProcessor,
    ILogger<LprQueueProcessor> logger)
    : ILprQueueProcessor
{
    private readonly ISpooler _spooler = spooler;
    private readonly IPrinterRepository _printerRepository = printerRepository;
    private readonly IOptionsMonitor<SystemServiceConfig> _systemConfigMonitor = systemConfigMonitor;
    private readonly IPrintJobProcessor _jobProcessor = jobProcessor;
    private readonly ILogger<LprQueueProcessor> _logger = logger;

    /// <summary>
    /// Legacy: Pre-allocates a local job before the spool file is received.
    /// </summary>
    /// <param name="queueName"></param>
    /// <returns></returns>
    public Task<LPRJob> AllocateJobAsync(string queueName)
    {
        // The null-conditional also covers a null CurrentValue; an unset or empty SpoolDirectory
        // falls back to the managed spool directory from PathHelper.
        var spoolDir = _systemConfigMonitor.CurrentValue?.SpoolDirectory ?? "";
        if (string.IsNullOrEmpty(spoolDir))
        {
            spoolDir = PathHelper.GetManagedSpoolDirPath();
        }

        // Each character that is invalid in file names becomes an underscore, and a new GUID keeps
        // paths for the same queue distinct; for example, queue a:b gives LPD-a_b-<guid> under the
        // spool directory.
        var job = new ManagedLprJob(
            queueName,
            Path.Combine(spoolDir, $"LPD-{string.Join("_", queueName.Split(Path.GetInvalidFileNameChars()))}-{Guid.NewGuid()}"));

        return Task.FromResult<LPRJob>(job);
    }

    /// <summary>
    /// Legacy: Reads and retrieves local job metadata (Win32Job) according to LPR job metadata.
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    public async Task<bool> RetrieveLocalJobDataAsync(LPRJob job)
    {
        // Only a ManagedLprJob has the Printer and Win32Job slots filled below, so any other
        // LPRJob yields false.
        if (job is not ManagedLprJob lprJob)
        {
            return false;
        }

        // The scope attaches user, job number and queue to every log entry written inside this
        // block.
        using (_logger.WithProperty("user", job.User)
                           .WithProperty("jobNumber", job.JobNumber)
                           .WithProperty("queue", job.Queue)
                           .BeginScope())
        {
            try
            {
                // Look for the local printer by the PDM printer name.
                var managedPrinters = (await _printerRepository.GetAllAsync()).ToList();
                // Several managed printers can share one VPSX printer name, and the match ignores
                // case. Each candidate is tried in repository order until one holds a job with the
                // LPR job number.
                var targetPrinters = managedPrinters
                    .Where(p => job.Queue.Equals(p.VpsxPrinterName, StringComparison.OrdinalIgnoreCase))
                    .ToList();

                // Open a print handle to the local printer and attempt to retrieve the job.
                foreach (var printer in targetPrinters)
                {
                    // The handle is disposed at the end of each iteration and on return.
                    using var printerHandle = OpenPrinterHandle(printer);
                    // If no handle can be opened, even after the fallbacks in OpenPrinterHandle,
                    // the whole search ends with false and later candidates are not tried.
                    if (printerHandle == null)
                    {
                        _logger.LogError("Failed to open local printer handle to check for LPR job match");
                        return false;
                    }

                    try
                    {
                        // The LPR job number is used as the Windows job ID on this printer. The
                        // device mode is requested so EnqueueJobAsync can read copies, color,
                        // duplex and paper size. A null result or an InvalidParameter error means
                        // this printer lacks the job, and the next candidate is tried.
                        lprJob.Win32Job = printerHandle.GetDetailedJob((uint)job.JobNumber, includeDevMode_: true);
                        if (lprJob.Win32Job == null)
                        {
                            continue;
                        }
                        
                        // If the details job was retrieved, the printer matches the job.
                        lprJob.Printer = printer;
                        return true;
                    }
                    catch (Win32PrintException e) when (e.WindowsErrorCode == WindowsErrorCode.InvalidParameter)
                    {
                        continue;
                    }
                    catch (Exception e)
                    {
                        // Other errors are logged per printer and also move on to the next
                        // candidate.
                        _logger.WithProperty("localPrinterName", printer.LocalName)
                               .LogError(e, "Failed to retrieve local job to check for LPR job match");
                        continue;
                    }
                }

                // This is reached when no printer carries the queue's VPSX name or none holds the
                // job; each checked printer is logged as its IPP URL with its VPSX name.
                _logger.WithProperty("printersChecked", targetPrinters.Select(p => $"{p.VpsxIppUrl} ({p.VpsxPrinterName})"))
                       .LogError("No matching local job found for LPR job");

                return false;
            }
            catch (Exception e)
            {
                // This catches failures outside the per-printer try, such as reading the printer
                // repository.
                _logger.WithProperty("user", job.User)
                            .WithProperty("jobNumber", job.JobNumber)
                            .LogWarning(e, "Failed to find local job data matching LPR job");

                return false;
            }
        }
    }

    /// <summary>
    /// Received an LPR job. Converts it to a normal print job and queues it for processing.
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    public Task<bool> EnqueueJobAsync(LPRJob job)
    {
        // A job that RetrieveLocalJobDataAsync did not match leaves Printer and Win32Job unset,
        // and those values are dereferenced below.
        if (job is not ManagedLprJob lprJob)
        {
            return Task.FromResult(false);
        }

        var localPrinter = lprJob.Printer;
        var localJob = lprJob.Win32Job;

        // Printer fields come from the matched managed printer and job fields from the Windows
        // job. FileSize reads the spool file, so the file must already exist. TotalPages is cast
        // to int.
        var printJob = new ManagedJob
        {
            Id = new ManagedJobId
            {
                JobId = string.Empty, // SpoolJob sets the ID
                PrinterId = localPrinter.Id
            },
            Printer = localPrinter,
            Status = PrintJobStatus.Printing,
            StatusMessage = "Printing...",
            Location = localPrinter.VpsxLocation,
            Comment = localPrinter.VpsxPrinterLongName,
            Driver = localPrinter.Driver,
            PrinterName = localPrinter.VpsxPrinterName,
            OSPrinterName = localPrinter.LocalName,
            Origin = "LPR",
            UserName = localJob.UserName,
            Document = localJob.Document,
            OSJobId = localJob.Id,
            DataType = localJob.DataType,
            FileSize = new FileInfo(job.SpoolFile).Length,
            Pages = (int)localJob.TotalPages
        };

        // Without a device mode, Copies, IsColor, IsDuplex and PaperSize keep whatever values
        // ManagedJob starts with.
        if (localJob.DeviceMode != null)
        {
            printJob.Copies = (int)localJob.DeviceMode.Copies;
            printJob.IsColor = localJob.DeviceMode.Color == DeviceModeColor.Color;
            // Both vertical and horizontal duplex count as duplex; any other Duplex value counts
            // as not duplex.
            printJob.IsDuplex = localJob.DeviceMode.Duplex == DeviceModeDuplex.Vertical ||
                                localJob.DeviceMode.Duplex == DeviceModeDuplex.Horizontal;
            printJob.PaperSize = localJob.DeviceMode.GetVpsxPaperSize();
        }

        _logger.WithProperty("localPrinterName", localPrinter.LocalName)
               .WithProperty("osJobId", printJob.OSJobId)
               .WithProperty("user", printJob.UserName)
               .WithProperty("fileSize", printJob.FileSize)
               .WithProperty("pages", printJob.Pages)
               .WithProperty("copies", printJob.Copies)
               .WithProperty("color", printJob.IsColor)
               .WithProperty("duplex", printJob.IsDuplex)
               .WithProperty("paperSize", printJob.PaperSize)
               .LogDebug("Received LPR job");

        // The method returns true as soon as the work is handed off. Spooling and processing
        // failures are only logged and never reach the LPR server.
        _ = Task.Run(async () =>
        {
            // The pipe over the spool file is disposed once both steps finish or one throws, and
            // processing starts only after AddJobAsync completes.
            using var pipe = new JobPipe(printJob, job.SpoolFile);
            try
            {
                await _spooler.AddJobAsync(pipe);
                await _jobProcessor.ProcessJobAsync(printJob);
            }
            catch (SessionResolutionException sre)
            {
                // Session resolution failures get their own entry carrying the error type and
                // session ID.
                _logger.WithProperty("errorType", sre.Error)
                       .WithProperty("sessionId", sre.SessionId)
                       .WithProperty("localPrinterName", localPrinter.LocalName)
                       .WithProperty("osJobId", printJob.OSJobId)
                       .WithProperty("user", printJob.UserName)
                       .LogError(sre, $"Failed to process LPR job due to session resolution failure");
            }
            catch (Exception e)
            {
                _logger.WithProperty("localPrinterName", localPrinter.LocalName)
                       .WithProperty("osJobId", printJob.OSJobId)
                       .WithProperty("user", printJob.UserName)
                       .LogError(e, "Failed to process LPR job");
            }
        });

        return Task.FromResult(true);
    }

    /// <summary>
    /// Cancel an LPR job (delete spool). Handling depends on the state of the job and the server logic.
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    public Task AbortJobAsync(LPRJob job)
    {
        // A missing spool file is treated as already aborted.
        if (!File.Exists(job.SpoolFile))
        {
            return Task.CompletedTask;
        }

        try
        {
            File.Delete(job.SpoolFile);
        }
        catch (Exception e)
        {
            // A failed delete is only logged, so the returned task always completes without error.
            _logger.WithProperty("user", job.User)
                   .WithProperty("jobNumber", job.JobNumber)
                   .LogError(e, "Failed to delete LPR job spool file");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns an open handle with Use access, or null when all three ways fail. Each failure is
    /// logged, and the next way is tried.
    /// </summary>
    private Printer? OpenPrinterHandle(ManagedPrinter p)
    {
        try
        {
            return new Printer(p.LocalName, AccessMask.Use);
        }
        catch (Exception e)
        {
            _logger.WithProperty("localPrinterName", p.LocalName)
                   .LogError(e, "Failed to open local printer handle using local name from managed printer");
        }

        // Worst case scenario. Try to find the printer by port name
        var localPrintersWithSameIP = Win32Print.PrinterInfo.GetPrintersWithPorts(PrinterEnumFlags.Local, null);
        // Only local printers whose port name equals the managed printer's LocalPortName are
        // tried, in enumeration order, and the first one that opens is returned.
        foreach (var localPrinter in localPrintersWithSameIP)
        {
            if (p.LocalPortName != localPrinter.PortName)
            {
                continue;
            }

            try
            {
                return new Printer(localPrinter.Name, AccessMask.Use);
            }
            catch (Exception e)
            {
                _logger.WithProperty("localPrinterName", localPrinter.Name)
                       .WithProperty("localPortName", p.LocalPortName)
                       .LogError(e, "Failed to open local printer handle using local port name match from managed printer");
            }
        }

        // Worst case scenario. Try to find the printer by scraping the port IP and name from the PDM info
        using var pdmInfo = new PdmInfo();
        // PDM entries are matched to the managed printer by IPP URL, and their port name is then
        // compared with the local printer list enumerated above. The PDM object is disposed on
        // every exit from here.
        foreach (var approvedPrinter in pdmInfo.GetManagedPrinters())
        {
            if (approvedPrinter.IppUrl != p.VpsxIppUrl)
            {
                continue;
            }

            foreach (var localPrinter in localPrintersWithSameIP)
            {
                if (approvedPrinter.PortName != localPrinter.PortName)
                {
                    continue;
                }

                try
                {
                    return new Printer(localPrinter.Name, AccessMask.Use);
                }
                catch (Exception e)
                {
                    _logger.WithProperty("localPrinterName", localPrinter.Name)
                           .WithProperty("localPortName", approvedPrinter.PortName)
                           .LogError(e, "Failed to open local printer handle using port name match from PdmInfo");
                }
            }
        }

        // Reached only after the local name, the port name and every PDM port match have all
        // failed or found nothing.
        return null;
    }
}
