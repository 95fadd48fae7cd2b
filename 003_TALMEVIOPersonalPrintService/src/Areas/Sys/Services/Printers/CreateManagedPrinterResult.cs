using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Result of <see cref="IManagedPrinterCreator.CreateManagedPrinter"/>.
/// </summary>
public class CreateManagedPrinterResult
{
    private CreateManagedPrinterResult()
    {
    }

    /// <summary>
    /// Whether the printer was created.
    /// </summary>
    public bool IsSuccess { get; private init; }

    /// <summary>
    /// The created printer, when successful.
    /// </summary>
    public ManagedPrinter? Printer { get; private init; }

    /// <summary>
    /// Why the creation failed; None when successful.
    /// </summary>
    public PrinterAddErrorType ErrorType { get; private init; } = PrinterAddErrorType.None;

    /// <summary>
    /// Description of the failure.
    /// </summary>
    public string? ErrorDescription { get; private init; }

    public static CreateManagedPrinterResult Success(ManagedPrinter printer)
        => new() { IsSuccess = true, Printer = printer };

    public static CreateManagedPrinterResult Fail(PrinterAddErrorType errorType, string? description)
        => new() { IsSuccess = false, ErrorType = errorType, ErrorDescription = description };
}
