/*
 * Persists DSR printer records as JSON files laid out as "bucket/printerName.json" under a ".dsr"
 * directory, and maps between those relative paths and ManagedPrinterId values. The per-printer
 * secrets key given to the base repository joins three parts with "|": a GUID built from the
 * reversed bytes of P, this type's full name and the printer's ID.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

public class DsrPrinterRepository : AbstractManagedPrinterRepository, IDsrPrinterRepository
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DsrPrinterRepository"/> class.
    /// </summary>
    /// <param name="config">The system service configuration.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="timeProvider">The time provider.</param>
    public DsrPrinterRepository(IOptions<SystemServiceConfig> config, ILogger<DsrPrinterRepository> logger, TimeProvider timeProvider)
        : base(GetDirectoryOrDefault(config), logger, timeProvider, ".json")
    {
        CreateBaseDirectory("DSR printers");
    }
    
    private static string GetDirectoryOrDefault(IOptions<SystemServiceConfig>? config)
    {
        string? configDir = config?.Value.PrinterDirectory;
        if (string.IsNullOrEmpty(configDir))
        {
            configDir = PathHelper.GetManagedPrinterDirPath();
        }
        
        // The suffix is added to the directory name itself, so a configured "/data/printers"
        // yields the sibling directory "/data/printers.dsr".
        return configDir + ".dsr";
    }
    
    protected override ManagedPrinterId GetIdFromRelativePath(string path)
    {
        // The parent folder name is the bucket: "b1/P1.json" gives Bucket "b1" and PrinterName
        // "P1", the inverse of GetRelativePathFromId.
        string? bucket = Path.GetFileName(Path.GetDirectoryName(path));
        string printerName = Path.GetFileNameWithoutExtension(path);

        return new ManagedPrinterId
        {
            Bucket = bucket, PrinterName = printerName
        };
    }
    
    protected override string GetRelativePathFromId(ManagedPrinterId id)
    {
        return Path.Combine(id.Bucket, id.PrinterName + ".json");
    }
    
    protected override ManagedPrinterId GetIdFromObject(ManagedPrinter obj)
    {
        return obj.Id;
    }    
    
    protected override string GetPrinterSecretsKey(ManagedPrinter obj)
    {
        return new Guid(Enumerable.Reverse(P).ToArray()).ToString() + '|' + typeof(DsrPrinterRepository).FullName + '|' + obj.Id;
    }

    private static readonly byte[] P =
    [
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00
    ];
}
