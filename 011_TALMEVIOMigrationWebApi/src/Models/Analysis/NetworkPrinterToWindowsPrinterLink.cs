using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Analysis
{
    /// <summary>
    /// Links a stored Windows printer to a network printer found by a scan.
    /// </summary>
    public class NetworkPrinterToWindowsPrinterLink
    {
        // Required for all composite types (this and inherited below) used with ODATA
        // See https://docs.microsoft.com/en-us/aspnet/core/web-api/odata-net-core-7#keyless-entity
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        
        public long WindowsPrinterId { get; set; }
        public virtual WindowsPrinter WindowsPrinter { get; set; } // 1 : Specific instance stored on server

        /// <summary>
        /// Nullable, so a link can exist without a scanned network printer.
        /// </summary>
        public long? NetworkPrinterId { get; set; }
        public virtual NetworkPrinter NetworkPrinter { get; set; } // 1 : Specific instance from a scan
    }
}
