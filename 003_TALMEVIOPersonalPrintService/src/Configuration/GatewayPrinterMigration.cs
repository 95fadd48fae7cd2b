namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "GatewayPrinterMigration": how local printers are migrated to the Gateway during a system update.
/// </summary>
public class GatewayPrinterMigration
{
    public bool Disable { get; set; }

    public bool DeleteIfNotFound { get; set; }

    public bool DeleteIfDuplicate { get; set; }
}
