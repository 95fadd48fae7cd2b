using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public static class LocalPrintJobSourceExtensions
    {
        /// <summary>
        /// The jobs queued locally on the printer of a local VPSX printer mapping. The local
        /// queues are read synchronously, so this runs on the thread pool.
        /// </summary>
        public static Task<List<IJob>> GetLocalVpsxPrinterJobsAsync(this ILocalPrintJobSource source, LocalVpsxPrinter printer)
        {
            return Task.Run(() => source.GetJobs(printer.LocalPrinter.FullName).Cast<IJob>().ToList());
        }
    }
}
