/*
 * Request body that lists the CSV fields to include in an export.
 */
namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    public class CsvExportRequest
    {
        public ICollection<string> Fields { get; set; }
    }
}
