/*
 * Export request that adds a printer filter, a flag for including Windows printers, and a Windows
 * printer mode.
 */
using TALMEVIO.Migration.WebApi.Models.Admin.CsvTemplates;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    public class StagedPrinterCsvNameExportRequest : CsvExportRequest
    {
        public NetworkPrinterFilter Filter { get; set; }
        public bool IncludeWindowsPrinters { get; set; } = false;
        
        /// <summary>
        /// WindowsPrinterMode is a public field; Newtonsoft still serializes it, and the converter
        /// writes the enum by name, not number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public StagedPrinterWindowsPrinterMode WindowsPrinterMode = StagedPrinterWindowsPrinterMode.UseFirstWindowsPrinter;
    }
}
