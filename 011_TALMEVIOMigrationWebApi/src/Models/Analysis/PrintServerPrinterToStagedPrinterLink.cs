using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Analysis
{
    /// <summary>
    /// Links a print-server Windows printer to the staged printer that replaces it. Both ends are
    /// required ids.
    /// </summary>
    public class PrintServerPrinterToStagedPrinterLink
    {
        // Required for all composite types (this and inherited below) used with ODATA
        // See https://docs.microsoft.com/en-us/aspnet/core/web-api/odata-net-core-7#keyless-entity
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public long WindowsPrinterId { get; set; }
        public virtual WindowsPrinter WindowsPrinter { get; set; } // 1 : Specific instance stored on server

        public long StagedPrinterId { get; set; }
        public virtual StagedPrinter StagedPrinter { get; set; } // 1 : Specific instance stored on server
    }


    /// <summary>
    /// Request body with only the two ids, so no navigation objects are needed to create a link.
    /// </summary>
    public class PrintServerPrinterToStagedPrinterLinkRequest
    {
        public long WindowsPrinterId { get; set; }

        public long StagedPrinterId { get; set; }
    }

}
