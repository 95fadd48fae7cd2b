using TALMEVIO.PDL.PCL6;
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.PDL.Tests;

public class PDLParserTests
{
    public static TheoryData<string, PDLType> Languages => new()
    {
        { "pcl5", PDLType.PCL },
        { "pdf", PDLType.PDF },
        { "zpl", PDLType.ZPL },
    };

    [Theory]
    [MemberData(nameof(Languages))]
    public async Task DetectsLanguage(string sample, PDLType expected)
    {
        byte[] data = sample switch
        {
            "pcl5" => Samples.Ascii("\x1B" + "E\x1B&l26AHello\f"),
            "pdf" => Samples.Ascii("%PDF-1.7\n1 0 obj\n<< /Type /Catalog >>\nendobj\n%%EOF\n"),
            _ => Samples.Ascii("^XA^FO50,50^ADN,36,20^FDHello^FS^XZ\n"),
        };
        var path = Samples.WriteTemp(data);
        try
        {
            Assert.Equal(expected, (await PDLParser.ParseAsync(path)).PDLType);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task ReadsPjlPcl5Metadata()
    {
        var data = Samples.PjlPcl5();
        var path = Samples.WriteTemp(data);
        try
        {
            var md = await PDLParser.ParseAsync(path);

            Assert.Equal(PDLType.PCL, md.PDLType);
            Assert.True(md.HasPJLHeader);
            Assert.Equal(0, md.IdxPJLUniversalEndLang);
            Assert.Equal("600", md.PJLVariables["RESOLUTION"]);
            Assert.EndsWith("@PJL ENTER LANGUAGE=PCL\r\n", md.PJLHeader);
            Assert.Equal(0x1B, data[md.IdxBeginDataStream]);
            Assert.Equal((2, 3, true, true, "A4"), (md.Pages, md.Copies, md.IsDuplex, md.HasColor, md.PaperSize));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task Pcl5DecimalValueIsNotCountedAsPageText()
    {
        // ESC(s16.67H selects a 16.67 pitch font after the last page; its digits are no page text.
        var path = Samples.WriteTemp(Samples.Ascii("\x1B" + "E" + "Page one\f" + "\x1B(s16.67H\x1B(s8.5V" + "\x1B" + "E"));
        try
        {
            Assert.Equal(1, (await PDLParser.ParseAsync(path)).Pages);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData(4)]
    [InlineData(300 * 1024)] // the image data runs across the parse block boundary
    public async Task ReadsPclXlMetadata(int imageBytes)
    {
        var path = Samples.WriteTemp(Samples.PclXl(imageBytes));
        try
        {
            var md = await PDLParser.ParseAsync(path);

            Assert.Equal(PDLType.PCL6, md.PDLType);
            Assert.False(md.HasPJLHeader);
            Assert.Equal((2, 2, true, true, "A4"), (md.Pages, md.Copies, md.IsDuplex, md.HasColor, md.PaperSize));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task ReadsDscPostScriptMetadata()
    {
        var path = Samples.WriteTemp(Samples.DscPostScript());
        try
        {
            var md = await PDLParser.ParseAsync(path);

            Assert.Equal(PDLType.PS, md.PDLType);
            Assert.Equal((2, 1, true, true), (md.Pages, md.Copies, md.IsDuplex, md.HasColor));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PclXlParseWriteRoundTrip(bool bigEndian)
    {
        bool be = bigEndian;
        // Every value type, attribute ID size and embedded data form, in the byte order the
        // binding (')' little-endian, '(' big-endian) declares.
        var input = new List<byte>(Samples.Ascii((be ? "(" : ")") + " HP-PCL XL;2;1;Comment round trip\n"));
        byte[] real = BitConverter.GetBytes(1.5f);
        if (be == BitConverter.IsLittleEndian)
        {
            Array.Reverse(real);
        }
        input.AddRange([0xC5, .. real, 0xF8, 0x8A]);                                            // real32
        input.AddRange([0xE3, .. Samples.U16(0xFFF6, be), .. Samples.U16(20, be), .. Samples.U16(300, be), .. Samples.U16(400, be), 0xF8, 0x42]); // sint16 box
        input.AddRange([0xC9, 0xC1, .. Samples.U16(2, be), .. Samples.U16(7, be), .. Samples.U16(0x1234, be), 0xF9, .. Samples.U16(0x0100, be)]); // uint16 array, uint16 length, attr_uint16
        input.AddRange([0xC2, .. Samples.U32(70000, be), 0xF8, 0x8C, 0xC4, .. Samples.U32(-5, be), 0xF8, 0x8D, 0x41]);
        input.AddRange([0xB1, 0xFB, 0x03, 0xAA, 0xBB, 0xCC]);                                     // 1-byte length data
        input.AddRange([0xB1, 0xFA, .. Samples.U32(2, be), 0x01, 0x02, 0x42]);                   // 4-byte length data
        var bytes = input.ToArray();

        PCL6StreamHeader? header = null;
        var ops = new List<PCL6Operation>();
        var parser = new PCL6Parser()
        {
            HeaderHandler = h => { header = h; return false; },
            OperationHandler = o => { ops.Add(o); return false; },
            ReadEmbeddedData = true,
        };
        Assert.Equal(bytes.Length, parser.Process(bytes, 0, bytes.Length));
        Assert.Equal(1.5f, ((PCL6Real32Value)ops[0].Attributes![0].Value!).Value);
        Assert.Equal(256, ops[0].Attributes![2].RawID);
        Assert.Equal(-5, ((IPCL6IntegerValue)ops[0].Attributes![4].Value!).GetIntegerValue());
        Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC }, ops[1].Data!.GetEmbeddedData());

        using var output = new MemoryStream();
        var writer = new PCL6StreamWriter(output, false);
        writer.Write(header!);
        foreach (var op in ops)
        {
            writer.Write(op, true);
        }

        Assert.Equal(bytes, output.ToArray());
    }
}
