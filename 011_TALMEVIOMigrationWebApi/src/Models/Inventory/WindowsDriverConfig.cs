/*
 * Stored set of default print settings for a driver, keyed by a case-insensitive devmode hash and
 * optionally tied to an inventory driver and a staged driver through nullable foreign keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TALMEVIO.Migration.WebApi.Models.Deployment;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class WindowsDriverConfig
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    [CaseInsensitive]
    public string DevmodeHash { get; set; }

    public string OptionName { get; set; }

    /// <summary>
    /// The key is nullable, so a configuration can exist without an inventory driver.
    /// </summary>
    public virtual WindowsDriver WindowsDriver { get; set; }
    public long? WindowsDriverId { get; set; }

    public string ReferencePrinter { get; set; }

    /// <summary>
    /// Most settings are kept as text; only Copies is numeric and Collate a flag.
    /// </summary>
    public string Orientation { get; set; }

    public string PaperSize { get; set; }

    public int Copies { get; set; }

    public string DefaultSource { get; set; }

    public string Resolution { get; set; }

    public string Duplex { get; set; }

    public string Color { get; set; }

    public string TrueTypeFontMethod { get; set; }

    public bool Collate { get; set; }

    public string FormName { get; set; }
    public string MediaType { get; set; }

    public virtual StagedWindowsDriver StagedDriver { get; set; }
    public virtual long? StagedDriverId { get; set; }
}
