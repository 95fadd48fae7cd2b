/*
 * Extends CsvExportRequest with a single NetworkPrinterFilter property.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;

namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    public class NetworkPrintersCsvExportRequest : CsvExportRequest
    {
        public NetworkPrinterFilter Filter { get; set; }
    }
}
