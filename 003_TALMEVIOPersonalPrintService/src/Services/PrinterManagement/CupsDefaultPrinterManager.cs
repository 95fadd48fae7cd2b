/*
 * Reads and sets the system default printer through a CUPS interface. Reading scans the
 * destinations the interface returns for the first one flagged as default. Setting passes the name
 * to the interface and raises DefaultPrinterChanged only after that call returns without throwing.
 */
using TALMEVIO.Cups;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    [SupportedOSPlatform( "linux" )]
    [SupportedOSPlatform( "osx" )]
    public class CupsDefaultPrinterManager : IDefaultPrinterManager
    {
        public CupsDefaultPrinterManager(ICupsInterface cupsInterface)
        {
            _cupsInterface = cupsInterface;
        }

        public event EventHandler<DefaultPrinterChangedEvent> DefaultPrinterChanged;

        public async Task<string> GetDefaultPrinterAsync()
        {
            var printers = await _cupsInterface.GetDestinationsAsync();
            var destination = printers.FirstOrDefault( d => d.IsDefault );            
            // Returns null when no destination is flagged as default, which includes an empty
            // destination list.
            return destination?.Name;
        }

        public async Task<bool> SetDefaultPrinterAsync( string printer )
        {
            try
            {
                await _cupsInterface.SetDefaultDestinationAsync( printer, null );
                DefaultPrinterChanged?.Invoke(this, new DefaultPrinterChangedEvent { LocalPrinterName = printer });
                return true;
            }
            catch (Exception)
            {
                // Any exception from the interface becomes false, and the change event is not
                // raised.
                return false;
            }
        }

        private readonly ICupsInterface _cupsInterface;
    }
}
