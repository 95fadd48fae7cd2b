/*
 * Reads and sets the Windows default printer by running the blocking WindowsDefaultPrinter calls
 * on thread-pool tasks, so callers can await them in the same way as the CUPS variant.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    [SupportedOSPlatform( "windows" )]
    public class WindowsDefaultPrinterManager : IDefaultPrinterManager
    {
        public event EventHandler<DefaultPrinterChangedEvent> DefaultPrinterChanged;

        public Task<string> GetDefaultPrinterAsync()
        {
            return Task.Run( () => WindowsDefaultPrinter.Get() );
        }

        public Task<bool> SetDefaultPrinterAsync( string printer )
        {
            var task = Task.Run( () => WindowsDefaultPrinter.Set( printer ) );
            // The event is raised as soon as the work is queued; the returned task carries the
            // result of Set.
            DefaultPrinterChanged?.Invoke(this, new DefaultPrinterChangedEvent { LocalPrinterName = printer });
            return task;
        }
    }
}
