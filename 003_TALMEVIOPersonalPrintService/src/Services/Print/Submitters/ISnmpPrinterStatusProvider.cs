/*
 * Asynchronously yields an SnmpPrinterStatus for a given ManagedPrinter.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    public interface ISnmpPrinterStatusProvider
    {
        Task<SnmpPrinterStatus> GetSnmpPrinterStatusAsync(ManagedPrinter p);
    }
}
