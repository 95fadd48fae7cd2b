/*
 * Declares no members of its own, so it carries exactly what CsvExportRequest carries.
 */
namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    public class MigrationRulesCsvExportRequest : CsvExportRequest
    {
    }
}
