/*
 * Criteria for searching network printers. Text fields cover address, manufacturer, model,
 * location and contact. Nullable flags cover capabilities, protocols, SNMP and excluding staged
 * printers, so an unset flag is distinct from false.
 */
namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class NetworkPrinterFilter
{
    public string Address { get; set; }

    public string Manufacturer { get; set; }

    public string MakeAndModel { get; set; }

    public string Location { get; set; }

    public string Contact { get; set; }

    public bool? Color { get; set; }

    public bool? Duplex { get; set; }

    public bool? Staple { get; set; }

    public bool? IsRawTcpSupported { get; set; }

    public bool? IsLprSupported { get; set; }

    public bool? IsPjlSupported { get; set; }

    public bool? IsIppsSupported { get; set; }

    public bool? IsIppSupported { get; set; }

    public bool? IsSnmpEnabled { get; set; }

    public bool? ExcludeStaged { get; set; }
}
