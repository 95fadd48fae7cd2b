/*
 * Lists and controls the jobs of one local printer through Win32 printer handles. GetJobs opens a
 * handle with use access, reads the jobs, stamps each with the queried printer name and wraps it
 * as LocalPrintJob; any failure is logged and gives an empty list. Each of the four job commands
 * opens a fresh handle on the job's PrinterName and sends one JobControl value for its JobId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows;

/// <summary>
/// Retrieves print jobs via the Win32 API.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class WindowsPrintJobSource(ILogger<WindowsPrintJobSource> logger) : ILocalPrintJobSource
{
    public IEnumerable<LocalPrintJob> GetJobs(string printer)
    {
        try
        {
            using var printerConnection = new Printer(printer, AccessMask.PRINTER_ACCESS_USE);

            // ToList materializes the jobs, so the Printer assignments below land on the same
            // objects that are later wrapped.
            var jobs = printerConnection.GetJobs(2, 0, 100, false).ToList();

            foreach (var job in jobs)
                job.Printer = printer;

            return jobs.Select(j => new LocalPrintJob(j)).ToList();
        }
        catch (Exception ex)
        {
            logger.WithProperty("localPrinterName", printer).LogError(ex, "Failed to retrieve jobs for printer");
            // An empty result here looks the same as an empty queue, so callers cannot tell the
            // two apart.
            return Array.Empty<LocalPrintJob>();
        }
    }

    public void PauseJob(LocalPrintJob job) => ExecJobCommand(job, JobControl.Pause);
    public void ResumeJob(LocalPrintJob job) => ExecJobCommand(job, JobControl.Resume);
    public void RestartJob(LocalPrintJob job) => ExecJobCommand(job, JobControl.Restart);
    public void DeleteJob(LocalPrintJob job) => ExecJobCommand(job, JobControl.Delete);

    /// <summary>
    /// The handle is disposed after each command, and exceptions reach the caller, unlike in
    /// GetJobs.
    /// </summary>
    private static void ExecJobCommand(LocalPrintJob job, JobControl command)
    {
        using var pc = new Printer(job.PrinterName, AccessMask.PRINTER_ACCESS_USE);
        
        pc.ExecuteJobCommand(job.JobId, command);
    }
}
