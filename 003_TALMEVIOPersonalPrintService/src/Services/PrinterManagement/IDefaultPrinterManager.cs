/*
 * Reads and sets the default printer by name asynchronously. SetDefaultPrinterAsync returns a
 * bool, and DefaultPrinterChanged gives subscribers DefaultPrinterChangedEvent arguments.
 */
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions;
using System;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    public interface IDefaultPrinterManager
    {
        event EventHandler<DefaultPrinterChangedEvent> DefaultPrinterChanged;
        Task<string> GetDefaultPrinterAsync();
        Task<bool> SetDefaultPrinterAsync(string printer);
    }
}
