/*
 * Downloads a VPSX print job and prints it to a named local printer. Download and spooling
 * progress are reported through separate IProgress channels, and JobProgressUpdated carries the
 * job with its JobStatus.
 */
using TALMEVIO.IO;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public interface IJobDownloader
    {
        Task StartDownloadAndPrintAsync(VpsxPrintJob job, string printerName, IProgress<StreamProgress> downloadProgress, IProgress<StreamProgress> spoolProgress);
        /// <summary>
        /// Cancels a job; the bool result reports the outcome.
        /// </summary>
        Task<bool> CancelAsync(VpsxPrintJob job);
        event JobProgressUpdateCallback JobProgressUpdated;

        /// <summary>
        /// This delegate is nested in the interface, so code outside it must name it
        /// IJobDownloader.JobProgressUpdateCallback.
        /// </summary>
        public delegate void JobProgressUpdateCallback(VpsxPrintJob job, JobStatus jobStatus);
    }
}
