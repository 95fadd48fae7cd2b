/*
 * Shows the Windows printer preferences dialog for a printer and tracks which printers have one
 * open. Each dialog runs on its own STA thread. The caller awaits a TaskCompletionSource that the
 * thread completes when the dialog closes or fails. OnDialogStatusChanged fires once when the
 * dialog opens and once when it closes.
 */
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using System.Threading;

namespace TALMEVIO.PersonalPrint.Service.Services.UI
{
	[SupportedOSPlatform("windows")]
	public class WindowsPrinterPreferencesEditor : IPrinterPreferencesEditor
	{
		public async Task DisplayPrinterPreferencesDialogAsync(string printer)
		{
			if (string.IsNullOrEmpty( printer ))
			{
				return;
			}

			// The dictionary works as a set of printer names; its values are always null.
			_openDialogs.TryAdd( printer, null );
			OnDialogStatusChanged?.Invoke( this, new PreferencesDialogEventArgs
			{
				PrinterName = printer,
				IsDialogOpen = true
			} );

			try
			{
				var context = new DisplayContext( printer );
				// An exception from the dialog thread reaches this point through the awaited task.
				// The finally block still clears the entry and raises the closed event.
				await context.DisplayInBackgroundAsync();
			}
			finally
			{
				_openDialogs.TryRemove( printer, out _ );
				OnDialogStatusChanged?.Invoke( this, new PreferencesDialogEventArgs
				{
					PrinterName = printer,
					IsDialogOpen = false
				} );
			}
		}

		public bool IsDialogOpen(string printer)
		{
			return !string.IsNullOrEmpty( printer ) && _openDialogs.TryGetValue( printer, out _ );
		}

		public event EventHandler<PreferencesDialogEventArgs> OnDialogStatusChanged;

        private readonly ConcurrentDictionary<string, object> _openDialogs = new();

        private class DisplayContext
		{
			public DisplayContext(string printerName)
			{
				_printerName = printerName;
				_tcs = new TaskCompletionSource<object>();
			}

			internal async Task DisplayInBackgroundAsync()
			{
				var thread = new Thread( Display );
				// Apartment state can only be set before the thread starts, so this call must come
				// before Start.
				thread.SetApartmentState( ApartmentState.STA );
				thread.Start();
				await _tcs.Task;
			}

			private void Display()
			{
				if (string.IsNullOrEmpty(_printerName))
				{
					return;
				}

				try
				{
					using (var printer = new Printer( _printerName, AccessMask.MANAGE_PRINTER ))
					{
						printer.DisplaySettingsDialogForUser( IntPtr.Zero );
						_tcs.TrySetResult(true);
					}
				}
				catch (Exception ex)
				{
					_tcs.TrySetException(ex);
				}
			}

            private readonly string _printerName;

            private readonly TaskCompletionSource<object> _tcs;
        }
    }
}
