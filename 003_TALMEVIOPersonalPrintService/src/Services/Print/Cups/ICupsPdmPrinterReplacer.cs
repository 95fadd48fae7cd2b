/*
 * One asynchronous operation that migrates CUPS PDM printers. It takes no input and returns a
 * plain Task with no result value.
 */
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Cups
{
    public interface ICupsPdmPrinterReplacer
    {
        Task MigrateCupsPdmPrintersAsync();
    }
}
