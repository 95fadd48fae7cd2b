using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Shorthands that build the status event sent by <see cref="IInstallStatusNotifier"/>.
/// </summary>
internal static class InstallStatusNotifierExtensions
{
    /// <summary>
    /// Reports a step of the install with its progress (0-100, whole percent).
    /// </summary>
    public static Task StatusChangedAsync(this IInstallStatusNotifier notifier,
                                          ManagedPrinterInstall install,
                                          PrinterAddStatusType statusType,
                                          double progress,
                                          PrinterAddErrorType errorType)
        => notifier.NotifyStatusAsync(install, new PrinterAddStatusEvent
        {
            IppUrl = install.VpsxIppUrl,
            StatusType = statusType,
            Progress = (int)progress,
            ErrorType = errorType
        });

    /// <summary>
    /// Records the error on the install and reports the install as failed.
    /// </summary>
    public static Task FailedAsync(this IInstallStatusNotifier notifier,
                                   ManagedPrinterInstall install,
                                   PrinterAddErrorType errorType)
    {
        install.Error = errorType;
        return notifier.NotifyStatusAsync(install, new PrinterAddStatusEvent
        {
            IppUrl = install.VpsxIppUrl,
            StatusType = PrinterAddStatusType.Failed,
            Progress = 100,
            ErrorType = errorType
        });
    }
}
