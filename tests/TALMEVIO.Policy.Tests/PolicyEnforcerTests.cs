using System.Text;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Enforcer;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.Conditions;
using TALMEVIO.Policy.Enforcer.Commands.PCL6;
using TALMEVIO.Policy.Enforcer.Commands.PJL;
using TALMEVIO.Policy.Enforcer.Commands.PS;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform;

namespace TALMEVIO.Policy.Tests;

public class PolicyEnforcerTests : IDisposable
{
    private const string UEL = "\x1B%-12345X";
    private readonly string _dir = Directory.CreateTempSubdirectory("policy-tests").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    private static byte[] Ascii(string s) => Encoding.Latin1.GetBytes(s);

    // Simplex, colour PJL+PCL5.
    private static byte[] Pcl5() => Ascii(
        UEL + "@PJL JOB NAME=\"Report\"\r\n@PJL ENTER LANGUAGE=PCL\r\n" +
        "\x1B" + "E\x1B&l26A\x1B&l0S\x1B*v2S" + "Page one\f" + "\x1B" + "E" + UEL);

    // Simplex PCL-XL (no PJL) drawing an image in an RGB colour space, with embedded image data.
    private static byte[] PclXl() =>
    [
        .. Ascii(") HP-PCL XL;2;1\n"),
        0xC0, 0x00, 0xF8, 0x86, 0x41,                           // BeginSession
        0xC0, 0x02, 0xF8, 0x25, 0x43,                           // BeginPage A4
        0xC0, 0x02, 0xF8, 0x03, 0x6A,                           // SetColorSpace RGB
        0xB0, 0xB1, 0xFB, 0x02, 0x12, 0x34, 0xB2,               // BeginImage, ReadImage + data, EndImage
        0x44, 0x42,                                             // EndPage, EndSession
    ];

    // Simplex, CMYK DSC PostScript.
    private static byte[] PostScript() => Ascii(
        "%!PS-Adobe-3.0\n%%Pages: 1\n%%EndComments\n%%BeginSetup\n" +
        "%%BeginFeature: *Duplex None\n<</Duplex false>> setpagedevice\n%%EndFeature\n" +
        "%%BeginFeature: *ColorModel CMYK\n<</ProcessColorModel /DeviceCMYK>> setpagedevice\n%%EndFeature\n%%EndSetup\n" +
        "%%Page: 1 1\n%%BeginPageSetup\n%%EndPageSetup\n0 0 100 100 rectfill\nshowpage\n%%Trailer\n%%EOF\n");

    /// <summary>
    /// The built-in PJL and PCL commands, PCL-XL and PostScript commands for duplex and
    /// monochrome, and a PJL comment that stamps every enforced job.
    /// </summary>
    private static PolicyCommands Commands()
    {
        var cmds = PolicyCommands.CreateDefault();
        cmds.DuplexCommands.Add(new PJLAddComment("Enforced by policy"));
        cmds.DuplexCommands.Add(new PCL6SetAttribute
        {
            Operation = 0x43, // BeginPage
            Attribute = new PCL6AttributeAndValue { Attribute = 0x35, ValueType = 0xC0, Value = new byte[] { 0 } }, // DuplexPageMode
        });
        cmds.MonochromeCommands.Add(new PCL6ReplaceAttribute
        {
            Operation = 0x6A, // SetColorSpace
            Find = new PCL6AttributeAndValue { Attribute = 0x03, ValueType = 0xC0, Value = new byte[] { 2 } },
            Replace = new PCL6AttributeAndValue { ValueType = 0xC0, Value = new byte[] { 1 } },
        });
        cmds.DuplexCommands.Add(new PSSetFeature("*Duplex", "DuplexNoTumble", "<</Duplex true /Tumble false>> setpagedevice", null, null));
        cmds.MonochromeCommands.Add(new PSSetFeature("*ColorModel", "Gray", "<</ProcessColorModel /DeviceGray>> setpagedevice", null, null));
        return cmds;
    }

    private async Task<(PDLMetadata In, string Out)> EnforceAsync(byte[] data, PolicyCommands commands, EnforcementOption options)
    {
        var inPath = Path.Combine(_dir, "job.prn");
        var outPath = inPath + ".tmp";
        File.WriteAllBytes(inPath, data);
        var md = await PDLParser.ParseAsync(inPath);
        var job = new JobMetadata { PrinterName = "Floor2-Color", PDLType = md.PDLType, IsColor = md.HasColor };

        new PolicyEnforcer(commands).Enforce(job, md, options, outPath);
        return (md, outPath);
    }

    [Theory]
    [InlineData("pcl")]
    [InlineData("pclxl")]
    [InlineData("ps")]
    public async Task EnforceForcesDuplexAndMonochromeAndStampsJob(string pdl)
    {
        var data = pdl switch { "pcl" => Pcl5(), "pclxl" => PclXl(), _ => PostScript() };

        var (before, outPath) = await EnforceAsync(data, Commands(), EnforcementOption.PrintAsDuplex | EnforcementOption.PrintAsMonochrome);
        var after = await PDLParser.ParseAsync(outPath);

        Assert.False(before.IsDuplex);
        Assert.True(before.HasColor);
        Assert.Equal(before.PDLType, after.PDLType);
        Assert.True(after.IsDuplex);
        Assert.True(after.IsMonochrome || !after.HasColor);
        // Every PJL-capable job gets the PJL header with the policy's settings and stamp.
        Assert.Contains("@PJL SET DUPLEX=ON\n", after.PJLHeader);
        Assert.Contains("@PJL SET RENDERMODE=GRAYSCALE\n", after.PJLHeader);
        Assert.Contains("@PJL COMMENT Enforced by policy\n", after.PJLHeader);
    }

    [Fact]
    public async Task CommandWhoseConditionDoesNotMatchLeavesJobUnchanged()
    {
        var cmds = Commands();
        var otherPrinter = new CommandConditionGroup(CommandConditionGroup.GroupType.OR,
            [new PrinterNameCondition("Floor3-Mono", StringCommandCondition.StringConditionType.Is)]);
        foreach (var cmd in cmds.DuplexCommands.Concat(cmds.MonochromeCommands))
        {
            cmd.IncludeConditions = otherPrinter;
        }

        var (_, outPath) = await EnforceAsync(Pcl5(), cmds, EnforcementOption.Duplex | EnforcementOption.Monochrome);

        Assert.Equal(Pcl5(), File.ReadAllBytes(outPath));
    }

    [Fact]
    public async Task PclXlStreamingTransformsKeepEmbeddedDataLength()
    {
        var output = new MemoryStream();

        await PCL6DataStream.TransformAsync(new MemoryStream(PclXl()), output, new List<IPCL6Transform>());

        Assert.Equal(PclXl(), output.ToArray());
    }

    [Fact]
    public void PjlFindReplaceWithEmptyFindLeavesHeaderUnchanged()
    {
        Assert.Equal("@PJL JOB\n", new PJLFindReplace().Apply("@PJL JOB\n"));
    }
}
