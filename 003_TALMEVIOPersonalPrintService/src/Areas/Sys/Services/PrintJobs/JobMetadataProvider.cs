using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Policy.Services;
using TALMEVIO.Win32.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

/// <summary>
/// Provides job metadata retrieval for any <see cref="ManagedJob"/>, suitable for enhancing
/// both RAW and IPP print jobs.
/// </summary>
internal class JobMetadataProvider : IJobMetadataProvider
{
    private readonly ILogger<JobMetadataProvider> _logger;

    public JobMetadataProvider(ILogger<JobMetadataProvider> logger)
    {
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task RetrieveMetadataAsync(ManagedJob job)
    {
        job.PrinterName = job.GetTargetPrinterName();

        // Spool file size
        try
        {
            // If this fails, FileSize keeps its earlier value and the rest of the metadata is
            // still processed.
            job.FileSize = new FileInfo(job.Infile).Length;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to retrieve spool file size");
        }

        // PDL metadata (language, pages, copies, color) read from the spool file content
        job.PDLMetadata ??= await TALMEVIO.PDL.PDLParser.ParseAsync(job.Infile);

        // If we're on Windows and the job was claimed as Color, make sure the printer supports it. If
        // not, correct the job attribute.
        if (job.IsColor && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            try
            {
                // If the capabilities can't be read, the warning is logged and the job stays
                // color.
                var devCaps = new DeviceCapabilities(job.OSPrinterName, job.Printer.LocalPortName);
                if (!devCaps.IsColorDevice())
                {
                    _logger.WithProperty("attribute", "Color")
                           .WithProperty("from", true)
                           .WithProperty("to", false)
                           .LogInformation("Correcting job attribute due to device capabilities");
                    job.IsColor = false;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to retrieve printer capabilities to check whether job is color");
            }
        }

        // This runs after the device check, so job content can only clear color, never restore it.
        // A job the printer check made mono stays mono.
        ApplyMetadataOverrides(job);

        _logger.WithJobDetails(job)
               .LogDebug("Parsed job details");
    }

    /// <summary>
    /// Override job metadata (pages, copies, color) with authoritative PDL metadata
    /// when the PDL-derived value indicates a higher or more specific count.
    /// </summary>
    private void ApplyMetadataOverrides(ManagedJob job)
    {
        // PDL type
        job.PDLType = job.PDLMetadata.PDLType;
        job.DataType = job.PDLMetadata.PDLType.ToString();

        // Pages
        if (job.PDLMetadata.Pages > job.Pages)
        {
            _logger.WithProperty("attribute", nameof(job.Pages))
                   .WithProperty("from", job.Pages)
                   .WithProperty("to", job.PDLMetadata.Pages)
                   .LogInformation("Correcting job attribute due to job content");
            // Pages are only raised from content, never lowered. An attribute of 3 with content 5
            // gives 5, but an attribute of 5 with content 3 keeps 5.
            job.Pages = job.PDLMetadata.Pages;
        }

        // Copies — PDL-derived value takes precedence when job attribute claims the default (1)
        if (job.Copies == 1 && job.PDLMetadata.Copies != 1)
        {
            _logger.WithProperty("attribute", nameof(job.Copies))
                   .WithProperty("from", job.Copies)
                   .WithProperty("to", job.PDLMetadata.Copies)
                   .LogInformation("Correcting job attribute due to job content");
            // Only an attribute of exactly 1 is replaced. Any other attribute count wins over the
            // content.
            job.Copies = job.PDLMetadata.Copies;
        }

        // Color
        if (job.IsColor)
        {
            // Either flag clears color. Content never turns color on for a job that was claimed as
            // mono.
            if (job.PDLMetadata.IsMonochrome)
            {
                _logger.WithProperty("attribute", "Color")
                       .WithProperty("from", true)
                       .WithProperty("to", false)
                       .LogInformation("Correcting job attribute due to job content");
                job.IsColor = false;
            }
            else if (!job.PDLMetadata.HasColor)
            {
                _logger.WithProperty("attribute", "Color")
                       .WithProperty("from", true)
                       .WithProperty("to", false)
                       .LogInformation("Correcting job attribute due to job content");
                job.IsColor = false;
            }
        }

        // Duplex
        if (job.PDLMetadata.IsDuplex)
        {
            // Content can only switch duplex on, never off.
            job.IsDuplex = true;
        }

        // PaperSize — a paper size found in the job content replaces the job attribute
        if (!string.IsNullOrEmpty(job.PDLMetadata.PaperSize))
        {
            job.PaperSize = job.PDLMetadata.PaperSize;
        }

        // Economode
        job.IsEconomode = job.PDLMetadata.Economode;

        // Recalculate total pages after PDL-derived corrections
        job.TotalPages = PrintCalculator.GetTotalPages(job.Pages == 0 ? 1 : job.Pages,
                                                       job.Copies,
                                                       job.IsDuplex);
    }
}
