namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows;

/// <summary>
/// Represents the change result of the default printer name when a system printer name is changed.
/// Windows allows the system default printer to be changed, so the environment default printer name must be adapted accordingly.
/// </summary>
record WindowsDefaultPrinterNameChangeResult(string DefaultPrinter, string OldBaseName, string NewBaseName, WindowsDefaultPrinterNameChangeResultType ChangeResultType);
