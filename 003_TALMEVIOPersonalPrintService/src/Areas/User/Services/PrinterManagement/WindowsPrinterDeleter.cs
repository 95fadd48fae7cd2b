/*
 * Deletes a Windows printer through the print API on a thread-pool thread, logs it, and raises
 * PrinterDeleted. It then asks the system service to clean up the install for the printer's IPP
 * URL and current user.
 */
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

[SupportedOSPlatform("windows")]
public class WindowsPrinterDeleter : ILocalPrinterDeleter
{
	public event EventHandler<PrinterDeletedEvent>? PrinterDeleted;

	private readonly ISystemServiceIpc _systemServiceIpc;
	private readonly ILogger<WindowsPrinterDeleter> _logger;

	public WindowsPrinterDeleter(ISystemServiceIpc systemServiceIpc, ILogger<WindowsPrinterDeleter> logger)
	{
		_systemServiceIpc = systemServiceIpc;
		_logger = logger;
	}

	public Task<bool> DeletePrinterAsync(LocalVpsxPrinter printer)
	{
		return Task.Run(async () =>
		{
			try
			{
				// The printer is opened with full access, which the delete requires; disposing it
				// releases the handle whether or not the delete succeeds.
				using var p = new TALMEVIO.Win32.Print.Printer(printer.LocalPrinter.FullName, AccessMask.PrinterAllAccess);
				p.Delete();
				_logger.WithProperty("printer", printer).LogInformation("Printer deleted.");
				PrinterDeleted?.Invoke(this, new PrinterDeletedEvent
				{
					PrinterName = printer.LocalPrinter.FullName
				});
				await _systemServiceIpc.CleanupPrinterAsync(new ManagedPrinterInstall
				{
					VpsxIppUrl = printer.VpsxPrinter.IppUrl,
					Requestor = Environment.UserName
				});
				return true;
			}
			catch (Win32PrintException ex)
			{
				_logger.LogError(ex, "Failed to delete local printer");
				throw;
			}
		});
	}
}
