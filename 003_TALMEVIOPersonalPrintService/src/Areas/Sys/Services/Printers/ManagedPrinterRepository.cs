using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Managed printers stored as "&lt;bucket&gt;/&lt;printer&gt;.json" in the managed printer directory.
/// </summary>
internal class ManagedPrinterRepository : AbstractManagedPrinterRepository, IPrinterRepository
{
    public ManagedPrinterRepository(ILogger<ManagedPrinterRepository> logger, TimeProvider timeProvider)
        : base(PathHelper.GetManagedPrinterDirPath(), logger, timeProvider)
    {
        CreateBaseDirectory("Managed Printers");
    }

    public event EventHandler<PrinterChangeEvent>? PrintersChanged;

    public override async Task<ManagedPrinter> AddOrUpdateAsync(ManagedPrinter printer)
    {
        var existing = await GetByIdAsync(printer.Id);
        var result = await base.AddOrUpdateAsync(printer);
        PrintersChanged?.Invoke(this, new PrinterChangeEvent(
            existing == null ? PrinterChangeEventType.Added : PrinterChangeEventType.Updated, result));
        return result;
    }

    public override async Task<ManagedPrinter?> DeleteAsync(ManagedPrinter printer, bool retainInCache = false)
    {
        var result = await base.DeleteAsync(printer, retainInCache);
        if (result != null)
        {
            PrintersChanged?.Invoke(this, new PrinterChangeEvent(PrinterChangeEventType.Deleted, result));
        }

        return result;
    }

    /// <summary>
    /// The printer id is stored in plain form, so it keys the printer's secrets.
    /// </summary>
    protected override string GetPrinterSecretsKey(ManagedPrinter obj) => obj.Id.ToString();

    protected override ManagedPrinterId? GetIdFromRelativePath(string path)
    {
        var bucket = Path.GetDirectoryName(path);
        return string.IsNullOrEmpty(bucket)
            ? null
            : new ManagedPrinterId(bucket, Path.GetFileNameWithoutExtension(path));
    }

    protected override string GetRelativePathFromId(ManagedPrinterId id) => Path.Combine(id.Bucket, id.PrinterName + ".json");

    protected override ManagedPrinterId? GetIdFromObject(ManagedPrinter obj) => obj.Id;
}
