using TALMEVIO.IO;
using TALMEVIO.IO.Adapters;

namespace TALMEVIO.Tests;

public class IOTests
{
    [Fact]
    public async Task IniFileParsesSectionsAndWritesBack()
    {
        var ini = new IniFile();
        await ini.ParseAsync(new StringReader("# comment\nname = global\n[Printer]\nPort=9100\nColor = true\nExpr = a=b\n"));
        Assert.True(ini.TryGetGlobalString("NAME", out var name) && name == "global");
        Assert.True(ini.TryGetInt("printer", "port", out var port) && port == 9100);
        Assert.True(ini.TryGetBool("Printer", "Color", out var color) && color);
        Assert.True(ini.TryGetString("Printer", "Expr", out var expr) && expr == "a=b");

        ini.SetSectionValue("Queue", "Hold", "Y");
        var writer = new StringWriter();
        ini.Write(writer);
        var reread = new IniFile();
        reread.Parse(new StringReader(writer.ToString()));
        Assert.True(reread.TryGetString("QUEUE", "HOLD", out var hold) && hold == "Y");
        Assert.True(reread.TryGetInt("Printer", "Port", out port) && port == 9100);
    }

    [Fact]
    public void IniFileKeepsKeysOfRepeatedSection()
    {
        var ini = new IniFile();
        ini.Parse(new StringReader("[A]\nx=1\n[B]\ny=2\n[A]\nz=3\n"));
        Assert.True(ini.TryGetString("A", "x", out var x) && x == "1");
        Assert.True(ini.TryGetString("A", "z", out var z) && z == "3");
    }

    [Theory]
    [InlineData("no delimiter here")]
    [InlineData("[ ]")]
    public void IniFileRejectsMalformedLines(string line)
    {
        Assert.Throws<IOException>(() => new IniFile().Parse(new StringReader(line)));
    }

    [Fact]
    public void CsvWriterQuotesAndReaderRestoresValues()
    {
        var values = new[] { "plain", "", "with,comma", "say \"x\"", "two\nlines" };
        var writer = new StringWriter();
        using (var csv = new CSVWriter(writer, false))
        {
            csv.WriteLine("a", "b", "c", "d", "e");
            csv.WriteLine(values);
        }

        using var reader = new CSVReader(new StringReader(writer.ToString()));
        Assert.Equal(new[] { "a", "b", "c", "d", "e" }, reader.ReadHeaders());
        Assert.Equal(values, reader.ReadLine());
        Assert.Null(reader.ReadLine());
    }

    [Fact]
    public void CsvReaderKeepsEmptyLastFieldOfLastLine()
    {
        var writer = new StringWriter();
        using (var csv = new CSVWriter(writer, false))
        {
            csv.WriteLine("a", "b");
            csv.WriteLine("1", "");
        }

        using var reader = new CSVReader(new StringReader(writer.ToString()));
        reader.ReadHeaders();
        Assert.Equal(new[] { "1", "" }, reader.ReadLine());
    }

    [Fact]
    public void CsvReaderRequiresHeadersFirst()
    {
        using var reader = new CSVReader(new StringReader("a,b\n1,2\n"));
        Assert.Throws<InvalidOperationException>(() => reader.ReadLine());
    }

    private sealed record Person(string Name, int Age);

    private sealed class PersonAdapter : ModelCSVAdapter<Person>
    {
        protected override string[] RequiredHeaders => new[] { "Name", "Age" };
        protected override IEnumerable<string> ExportHeaders => new[] { "Name", "Age" };
        protected override Person ValuesToModel(IDictionary<string, string> values) => new(values["Name"], int.Parse(values["Age"]));
        protected override IEnumerable<string> ModelToValues(Person model) => new[] { model.Name, model.Age.ToString() };
    }

    [Fact]
    public async Task ModelCsvAdapterExportsAndImports()
    {
        var adapter = new PersonAdapter();
        var writer = new StringWriter();
        await adapter.ExportAsync(writer, new[] { new Person("Ann, B.", 41), new Person("Bo", 7) });

        var imported = await adapter.ImportAsync(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(writer.ToString())));
        Assert.Equal(new[] { new Person("Ann, B.", 41), new Person("Bo", 7) }, imported);

        var ex = await Assert.ThrowsAsync<CSVMissingHeadersException>(() => adapter.ImportAsync(new MemoryStream("Name,Years\nAnn,1\n"u8.ToArray())));
        Assert.Equal(new[] { "Age" }, ex.MissingHeaders);
    }
}
