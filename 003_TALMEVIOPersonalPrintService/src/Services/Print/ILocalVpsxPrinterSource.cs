/*
 * Asynchronously lists local printers as LocalVpsxPrinter objects.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public interface ILocalVpsxPrinterSource
    {
        Task<IEnumerable<LocalVpsxPrinter>> GetLocalVpsxPrintersAsync();
    }
}
