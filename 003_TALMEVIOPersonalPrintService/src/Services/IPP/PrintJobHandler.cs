using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    /// <summary>
    /// Print-Job on a managed printer's local IPP queue: the document is received into a temporary
    /// file, spooled and handed to the print job processor, as the LPR queue does with its jobs.
    /// </summary>
    internal class PrintJobHandler : AbstractIPPRequestHandler<PrintJobRequest, PrintJobResponse>
    {
        private readonly IPrinterRepository _printerRepository;
        private readonly ISpooler _spooler;
        private readonly IPrintJobProcessor _jobProcessor;

        public PrintJobHandler(IPrinterRepository printerRepository, ISpooler spooler, IPrintJobProcessor jobProcessor, ILogger<PrintJobHandler> logger)
            : base(logger)
        {
            _printerRepository = printerRepository;
            _spooler = spooler;
            _jobProcessor = jobProcessor;
        }

        protected override Task<PrintJobRequest> CreateRequestAsync(System.Uri uri)
        {
            // The decoder writes the document data into this file.
            return Task.FromResult(new PrintJobRequest(Path.GetTempFileName(), uri));
        }

        protected override Task<PrintJobResponse> CreateResponseAsync()
        {
            return Task.FromResult(new PrintJobResponse());
        }

        protected override async Task ProcessRequestAsync(PrintJobRequest request, PrintJobResponse response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            // The base handler decodes only the attribute groups; the document after them is read here.
            await request.ReadContentFromStream(httpContext.Request.Body);
            var spoolFile = request.FilePath;

            if (!ManagedPrinterId.TryCreateFromLocalUri(request.OperationAttributes.Uri, out var printerId))
            {
                LogInvalidURI(request.OperationAttributes.Uri);
                File.Delete(spoolFile);
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = $"INVALID PRINTER URL - URI({request.OperationAttributes.Uri})";
                return;
            }

            if (await _printerRepository.GetByIdAsync(printerId) is not { } printer)
            {
                LogPrinterNotFound(printerId);
                File.Delete(spoolFile);
                response.StatusCode = StatusCode.ClientErrorNotFound;
                response.StatusMessage = $"NO MATCHING PRINTER FOUND - BUCKET({printerId.Bucket}) PRINTER({printerId.PrinterName})";
                return;
            }

            if (string.IsNullOrEmpty(request.RequestingUserName))
            {
                LogMissingUserName();
                File.Delete(spoolFile);
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = "Missing required requesting-user-name in Print-Job request";
                return;
            }

            var document = !string.IsNullOrEmpty(request.JobName) ? request.JobName : request.DocumentName;
            var printJob = new ManagedJob
            {
                Id = new ManagedJobId
                {
                    JobId = string.Empty, // AddJobAsync sets the ID
                    PrinterId = printer.Id
                },
                Printer = printer,
                Status = PrintJobStatus.Printing,
                StatusMessage = "Printing...",
                Location = printer.VpsxLocation,
                Comment = printer.VpsxPrinterLongName,
                Driver = printer.Driver,
                PrinterName = printer.VpsxPrinterName,
                OSPrinterName = printer.LocalName,
                Origin = "IPP",
                UserName = request.RequestingUserName,
                Document = document,
                DataType = request.DocumentFormat,
                FileSize = new FileInfo(spoolFile).Length,
                Copies = request.JobTemplate.Copies > 0 ? request.JobTemplate.Copies : 1
            };

            var pipe = new JobPipe(printJob, spoolFile);
            var job = await _spooler.AddJobAsync(pipe);

            Logger.WithProperty("localPrinterName", printer.LocalName)
                  .WithProperty("user", printJob.UserName)
                  .WithProperty("fileSize", printJob.FileSize)
                  .WithProperty("job", job.Id.ToString())
                  .LogDebug("Received IPP job");

            // Processing runs on after the response, as for LPR jobs; the pipe (and with it the
            // temporary file) is disposed once processing is over.
            _ = Task.Run(async () =>
            {
                using (pipe)
                {
                    try
                    {
                        await _jobProcessor.ProcessJobAsync(job);
                    }
                    catch (System.Exception e)
                    {
                        Logger.WithProperty("localPrinterName", printer.LocalName)
                              .WithProperty("user", printJob.UserName)
                              .LogError(e, "Failed to process IPP job");
                    }
                }
            });

            response.StatusCode = StatusCode.Ok;
            response.Job.JobUri = IppUtils.IppUri($"{IppUtils.IppUri(request.OperationAttributes.Uri)}/{job.Id.JobId}");
            response.Job.JobId = job.IppId;
            response.Job.JobState = JobStateCode.Pending;
        }
    }
}
