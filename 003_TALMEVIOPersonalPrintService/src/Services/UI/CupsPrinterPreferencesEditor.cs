/*
 * Stands in for the printer preferences editor on Linux and macOS, where no dialog can be shown.
 * Asking for the dialog always throws, no dialog is ever reported open, and the status event is
 * never raised.
 */
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.UI;

#pragma warning disable 67
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrinterPreferencesEditor : IPrinterPreferencesEditor
{
    public Task DisplayPrinterPreferencesDialogAsync(string printer)
    {
        throw new NotImplementedException($"{OnDialogStatusChanged} not invokable on this platform");
    }

    public bool IsDialogOpen(string printer) => false;

    public event EventHandler<PreferencesDialogEventArgs>? OnDialogStatusChanged;
}
#pragma warning restore 67
