using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class PotentialNetworkPrinter
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    /// <summary>
    ///     IP Address of the printer
    /// </summary>
    [CaseInsensitive]
    public string IpAddressOrHostname { get; set; }

    /// <summary>
    ///     Null for first scan
    /// </summary>
    public DateTimeOffset? FirstScanTime { get; set; }

    /// <summary>
    ///     Set if the address is determined to be not a printer
    ///     so that we don't spend anymore time contacting it.
    ///     We'll keep track of it in the database just in case
    ///     a customer thinks we missed a printer and wants to
    ///     re-check an IP address.
    /// </summary>
    public bool DoNotScan { get; set; }

    /// <summary>
    ///     The network printer
    /// </summary>
    public virtual NetworkPrinter NetworkPrinter { get; set; }

    /// <summary>
    /// Null until the address is linked to a discovered printer.
    /// </summary>
    public long? NetworkPrinterId { get; set; }
}
