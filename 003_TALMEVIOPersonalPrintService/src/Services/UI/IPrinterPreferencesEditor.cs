/*
 * Shows a printer's preferences dialog, reports whether it is open, and raises
 * OnDialogStatusChanged with PreferencesDialogEventArgs.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.UI
{
    public interface IPrinterPreferencesEditor
    {
        Task DisplayPrinterPreferencesDialogAsync(string printer);
        bool IsDialogOpen(string printer);
        event EventHandler<PreferencesDialogEventArgs> OnDialogStatusChanged;
    }
}
