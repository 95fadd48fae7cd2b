using TALMEVIO.VPSX;

namespace TALMEVIO.Tests;

[Collection(ConsoleCollection.Name)]
public class VpsxTests
{
    public class JobInfo
    {
        public string? Owner { get; set; }
        public int Copies { get; set; }
        public bool Duplex { get; set; }
        public string? UData1 { get; set; }
    }

    [Fact]
    public async Task IniSerializerRoundTripsAndReadsVpsxValues()
    {
        var serializer = new VpsxIniSerializer<JobInfo>();
        var stream = new MemoryStream();
        await serializer.SerializeAsync(stream, new JobInfo { Owner = "ann", Copies = 3, Duplex = true, UData1 = "a=b" });
        stream.Position = 0;
        var back = await serializer.DeserializeAsync(stream);
        Assert.Equal(("ann", 3, true, "a=b"), (back.Owner, back.Copies, back.Duplex, back.UData1));

        var parsed = serializer.Deserialize(new MemoryStream("* comment\nCOPIES = x\nduplex = yes\n= orphan\nUnknown = 1\nOwner=bo\n"u8.ToArray()));
        Assert.Equal(("bo", 0, true), (parsed.Owner, parsed.Copies, parsed.Duplex));
    }

    [Fact]
    public async Task FilterParsesAttributeFileAndEmitsDirectives()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".aif");
        await File.WriteAllTextAsync(path, "OWNER = ann\nCOPIES = 2\nCOLOR = Yes\nCTIME = 14:05:09 March/03/2024\n");
        var output = new StringWriter();
        var original = Console.Out;
        Console.SetOut(output);
        try
        {
            var filter = new Filter("test-filter", "1.0");
            Assert.True(await filter.ParseAttributeFileAsync(path));
            Assert.Equal(("ann", 2, true), (filter.AttrFile.Owner, filter.AttrFile.Copies, filter.AttrFile.Color));
            Assert.Equal(new DateTime(2024, 3, 3, 14, 5, 9), filter.AttrFile.CreationTime);

            filter.SetCopies(5);
            filter.SetColor(false);
            filter.SetErrorAction(Filter.ErrorAction.Hold);
            filter.SetRemoteQueue("raw");
            Assert.Equal((5, false), (filter.AttrFile.Copies, filter.AttrFile.Color));
            Assert.False(await filter.ParseAttributeFileAsync(path + ".missing"));
        }
        finally
        {
            Console.SetOut(original);
            File.Delete(path);
        }

        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("<!VPSX-CharSet>UTF-8", lines[0]);
        Assert.Contains("<!VPSX-SetCopies>5", lines);
        Assert.Contains("<!VPSX-SetColor>No", lines);
        Assert.Contains("<!VPSX-ERRACTN>HOLD", lines);
        Assert.DoesNotContain("<!VPSX-SetOwner>raw", lines);
    }
}

[CollectionDefinition(Name, DisableParallelization = true)]
public class ConsoleCollection
{
    public const string Name = "Console";
}
