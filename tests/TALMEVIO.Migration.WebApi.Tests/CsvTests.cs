using TALMEVIO.Migration.WebApi.Models.Admin.Csv;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;

namespace TALMEVIO.Migration.WebApi.Tests;

public class CsvTests
{
    [Fact]
    public void ExportHeadersComeFromTheAttributes()
    {
        var fields = CsvField.GetCsvTemplateFields<StagedPrinterName>().ToDictionary(f => f.Header);

        Assert.Equal(new[] { "ID", "Host Name", "IP Address", "Windows Printer ID", "Windows Printer UNC", "VPSX Printer Name" }, fields.Keys);
        Assert.Equal((true, false), (fields["ID"].IsRequiredForExport, fields["ID"].IsRequiredForImport));
        Assert.Equal("Host Name (Optional)", CsvField.AddHeaderAnnotations(fields, "Host Name"));
        Assert.Equal("VPSX Printer Name", CsvField.AddHeaderAnnotations(fields, "VPSX Printer Name"));
        // A field without a header name takes the property name.
        Assert.Equal(new[] { "ID", "MachineDomainName", "MachineName" }, CsvField.GetCsvTemplateFields<WindowsPrintServer>().Select(f => f.Header));
    }

    [Fact]
    public void ImportMapsAnnotatedHeadersOntoObjects()
    {
        var invalid = new List<string>();
        var import = new CsvImport
        {
            Fields = new[] { CsvField.DoNotChangeHeaderText, "ID (Optional)", "Windows Printer ID (Optional)", "VPSX Printer Name", "Colour" },
            Values = new[]
            {
                new[] { "", "7", "", "Q1", "x" },
                new[] { CsvField.DeleteSampleRow, "1", "2", "sample", "x" },
                new[] { "", "", "12", "Q2", "x" }
            }
        };

        var names = import.GetObjects<StagedPrinterName>(invalid.Add);

        Assert.Equal(new[] { (7L, (long?)null, "Q1"), (0L, 12L, "Q2") }, names.Select(n => (n.NetworkPrinterId, n.WindowsPrinterId, n.VpsxPrinterName)));
        Assert.Equal(new[] { "Colour" }, invalid);
    }

    [Theory]
    [InlineData(new[] { "ID" }, "Missing required csv fields: VPSX Printer Name")]
    [InlineData(new[] { "ID", "VPSX Printer Name", "Host Name" }, "Number of values for line 1 does not match number of fields")]
    public void BadImportThrowsCsvImportException(string[] fields, string message)
    {
        var import = new CsvImport { Fields = fields, Values = new[] { new[] { "1", "Q1" } } };

        Assert.Equal(message, Assert.Throws<CsvImportException>(() => import.GetObjects<StagedPrinterName>()).Message);
    }
}
