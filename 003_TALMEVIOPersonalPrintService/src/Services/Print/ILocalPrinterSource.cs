/*
 * Lists local printers either synchronously or asynchronously; both methods return LocalPrinter
 * sequences.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public interface ILocalPrinterSource
    {
        IEnumerable<LocalPrinter> GetLocalPrintersOrThrow();
        Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync();
    }
}
