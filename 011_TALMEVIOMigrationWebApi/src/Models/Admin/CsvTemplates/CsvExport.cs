/*
 * Carries exported CSV text as a single string in Content.
 */
namespace TALMEVIO.Migration.WebApi.Models.Admin.CsvTemplates
{
    public class CsvExport
    {
        public string Content { get; set; }
    }
}
