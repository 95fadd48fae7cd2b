/*
 * Describes one printer found on the network, both as a stored entity with a database-generated
 * long key and as a CSV row through the CsvField attributes, whose header names sometimes differ
 * from the property names. Clone and Update work together when records for the same printer are
 * matched by address. Clone gives a separate object carrying every value, Id included. Update
 * merges another record's findings into this one and leaves Id alone. The merge only adds
 * information: non-empty strings and non-zero numbers overwrite, while empty or zero values are
 * ignored, and capability flags are ORed, so Update can set them but never clear them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class NetworkPrinter
{
    /// <summary>
    /// Database-generated identity key; exported under the ID header but not marked required for
    /// import.
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [CsvField("ID", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = false)]
    public long Id { get; set; }

    /// <summary>
    ///     IP Address of the printer
    /// </summary>
    [CaseInsensitive]
    [CsvField("IP Address", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = true)]
    public string IpAddress { get; set; }


    /// <summary>
    /// Exchanged through CSV under the Host Name header; unlike IpAddress it is not required for
    /// import.
    /// </summary>
    [CaseInsensitive]
    [CsvField("Host Name", IsIncludedByDefault = true, IsRequiredForExport = true, IsRequiredForImport = false)]
    public string DnsName { get; set; }

    /// <summary>
    ///     Contact field is almost always empty so we generally don't capture it on discovery.
    ///     It could potentially be useful for customers that have contact information
    ///     set in the printer. Otherwise we generally leave it empty.
    /// </summary>
    [CaseInsensitive]
    [CsvField("Contact")]
    public string Contact { get; set; }

    [CaseInsensitive]
    [CsvField("Manufacturer")]
    public string Manufacturer { get; set; }

    /// <summary>
    /// Mapped to the CSV header Model rather than MakeAndModel.
    /// </summary>
    [CaseInsensitive]
    [CsvField("Model")]
    public string MakeAndModel { get; set; }

    [CaseInsensitive]
    [CsvField("Location")]
    public string Location { get; set; }

    [CsvField("Color")]
    public bool IsColorSupported { get; set; }

    [CsvField("Staple")]
    public bool IsStapleSupported { get; set; }

    [CsvField("Duplex")]
    public bool IsDuplexSupported { get; set; }

    /// <summary>
    /// Update treats zero as unknown, so a merge never replaces a known speed with 0.
    /// </summary>
    [CsvField("Pages Per Minute")]
    public int PagesPerMinute { get; set; }

    [CsvField("SNMP Enabled")]
    public bool SnmpEnabled { get; set; }

    [CsvField("SNMP Community")]
    public string SnmpCommunity { get; set; }

    [CsvField("LPR Supported")]
    public bool IsLprSupported { get; set; }

    /// <summary>
    /// A port of 0 counts as unset during Update, as it does for RawTcpPort.
    /// </summary>
    [CsvField("LPR Port")]
    public int LprPort { get; set; }

    [CsvField("LPR Queue")]
    public string LprQueue { get; set; }

    /// <summary>
    /// Raw TCP support and its port appear in CSV under the SOCK headers.
    /// </summary>
    [CsvField("SOCK Supported")]
    public bool IsRawTcpSupported { get; set; }

    [CsvField("SOCK Port")]
    public int RawTcpPort { get; set; }

    [CsvField("IPP Supported")]
    public bool IsIppSupported { get; set; }

    [CsvField("IPP URI")]
    public string IppUri { get; set; }

    [CsvField("IPPS Supported")]
    public bool IsIppsSupported { get; set; }

    [CsvField("IPPS URI")]
    public string IppsUri { get; set; }

    [CsvField("PJL Supported")]
    public bool IsPjlSupported { get; set; }

    [CsvField("PCL5 Supported")]
    public bool IsPclSupported { get; set; }

    [CsvField("PCL6 Supported")]
    public bool IsPcl6Supported { get; set; }

    [CsvField("PostScript Supported")]
    public bool IsPostScriptSupported { get; set; }

    /// <summary>
    /// Included in CSV output by default, like ID, IP Address and Host Name, though not marked
    /// required for export.
    /// </summary>
    [CsvField("VPSX Printer Name", IsIncludedByDefault = true)]
    public string VpsxPrinterName { get; set; }

    /// <summary>
    ///     This is necessary because we are specifically using IP and DNS names to see if this printer is unique.
    ///     This results in a problem where we copy by value the contents but not the reference to Id
    ///     We don't consider Id to be a printers identity as it might just be a duplicate
    /// </summary>
    public NetworkPrinter Clone()
    {
        // Copies all 27 properties, Id included, into a new instance; the strings are shared but
        // immutable, so changing the copy never changes this object.
        var newPrinter = new NetworkPrinter
        {
            Id = Id,
            IpAddress = IpAddress,
            DnsName = DnsName,
            Contact = Contact,
            Manufacturer = Manufacturer,
            MakeAndModel = MakeAndModel,
            Location = Location,
            IsColorSupported = IsColorSupported,
            IsStapleSupported = IsStapleSupported,
            IsDuplexSupported = IsDuplexSupported,
            PagesPerMinute = PagesPerMinute,
            SnmpEnabled = SnmpEnabled,
            SnmpCommunity = SnmpCommunity,
            IsLprSupported = IsLprSupported,
            LprPort = LprPort,
            LprQueue = LprQueue,
            IsRawTcpSupported = IsRawTcpSupported,
            RawTcpPort = RawTcpPort,
            IsIppSupported = IsIppSupported,
            IppUri = IppUri,
            IsIppsSupported = IsIppsSupported,
            IppsUri = IppsUri,
            IsPjlSupported = IsPjlSupported,
            IsPclSupported = IsPclSupported,
            IsPcl6Supported = IsPcl6Supported,
            IsPostScriptSupported = IsPostScriptSupported,
            VpsxPrinterName = VpsxPrinterName
        };
        return newPrinter;
    }

    /// <summary>
    /// Merges another record for the same printer into this one; values must not be null because it
    /// is dereferenced without a check, and its Id is never read.
    /// </summary>
    public void Update(NetworkPrinter values)
    {
        // Strings overwrite only when the incoming text is non-empty, so a rescan that returns no
        // host name keeps the stored one, and no string can be cleared this way.
        if (!string.IsNullOrEmpty(values.IpAddress)) IpAddress = values.IpAddress;
        if (!string.IsNullOrEmpty(values.DnsName)) DnsName = values.DnsName;
        if (!string.IsNullOrEmpty(values.Contact)) Contact = values.Contact;
        if (!string.IsNullOrEmpty(values.Manufacturer)) Manufacturer = values.Manufacturer;
        if (!string.IsNullOrEmpty(values.MakeAndModel)) MakeAndModel = values.MakeAndModel;
        if (!string.IsNullOrEmpty(values.Location)) Location = values.Location;
        // Flags are ORed: stored true with incoming false stays true, and stored false with
        // incoming true becomes true.
        IsColorSupported |= values.IsColorSupported;
        IsStapleSupported |= values.IsStapleSupported;
        IsDuplexSupported |= values.IsDuplexSupported;
        // Numbers overwrite only when non-zero; for example, stored 30 with incoming 0 keeps 30,
        // while incoming 45 replaces it.
        if (values.PagesPerMinute != 0) PagesPerMinute = values.PagesPerMinute;
        SnmpEnabled |= values.SnmpEnabled;
        if (!string.IsNullOrEmpty(values.SnmpCommunity)) SnmpCommunity = values.SnmpCommunity;
        IsLprSupported |= values.IsLprSupported;
        if (values.LprPort != 0) LprPort = values.LprPort;
        if (!string.IsNullOrEmpty(values.LprQueue)) LprQueue = values.LprQueue;
        IsRawTcpSupported |= values.IsRawTcpSupported;
        if (values.RawTcpPort != 0) RawTcpPort = values.RawTcpPort;
        IsIppSupported |= values.IsIppSupported;
        if (!string.IsNullOrEmpty(values.IppUri)) IppUri = values.IppUri;
        IsIppsSupported |= values.IsIppsSupported;
        if (!string.IsNullOrEmpty(values.IppsUri)) IppsUri = values.IppsUri;
        IsPjlSupported |= values.IsPjlSupported;
        IsPclSupported |= values.IsPclSupported;
        IsPcl6Supported |= values.IsPcl6Supported;
        IsPostScriptSupported |= values.IsPostScriptSupported;
        if (!string.IsNullOrEmpty(values.VpsxPrinterName)) VpsxPrinterName = values.VpsxPrinterName;
    }
}
