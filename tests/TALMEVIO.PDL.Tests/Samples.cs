using System.Text;

namespace TALMEVIO.PDL.Tests;

/// <summary>
/// Small spool files built in memory: PJL+PCL5, PCL-XL and DSC PostScript.
/// </summary>
internal static class Samples
{
    public const string UEL = "\x1B%-12345X";

    public static byte[] Ascii(string s) => Encoding.Latin1.GetBytes(s);

    public static string WriteTemp(byte[] data)
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, data);
        return path;
    }

    // A4, 3 copies, duplex, colour index 2, two pages.
    public static byte[] PjlPcl5() => Ascii(
        UEL + "@PJL JOB NAME=\"Report\"\r\n@PJL SET RESOLUTION=600\r\n@PJL ENTER LANGUAGE=PCL\r\n" +
        "\x1B" + "E\x1B&l26A\x1B&l3X\x1B&l1S\x1B*v2S" + "Page one\f" + "Page two\f" + "\x1B" + "E" + UEL);

    public static byte[] U16(int v, bool be) => be ? [(byte)(v >> 8), (byte)v] : [(byte)v, (byte)(v >> 8)];

    public static byte[] U32(long v, bool be)
    {
        var b = new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24) };
        if (be)
        {
            Array.Reverse(b);
        }
        return b;
    }

    /// <summary>
    /// Two pages; page 1 is A4, duplex, red brush, 2 copies, and carries imageBytes of embedded
    /// data (ReadImage) so the job can be made larger than one parse block.
    /// </summary>
    public static byte[] PclXl(int imageBytes = 4)
    {
        var b = new List<byte>(Ascii(") HP-PCL XL;2;1;Comment test\n"));
        b.AddRange([0xC0, 0x00, 0xF8, 0x86, 0xD1, .. U16(600, false), .. U16(600, false), 0xF8, 0x89, 0x41]); // BeginSession
        b.AddRange([0xC0, 0x02, 0xF8, 0x25, 0xC0, 0x00, 0xF8, 0x35, 0x43]); // BeginPage A4, DuplexPageMode
        b.AddRange([0xC0, 0x02, 0xF8, 0x03, 0x6A]); // SetColorSpace RGB
        b.AddRange([0xC8, 0xC0, 0x03, 0xFF, 0x00, 0x00, 0xF8, 0x0B, 0x63]); // SetBrushSource RGBColor red
        b.AddRange([0xB1, 0xFA, .. U32(imageBytes, false)]); // ReadImage + data
        b.AddRange(Enumerable.Repeat((byte)0x43, imageBytes)); // BeginPage bytes, if misread as operators
        b.AddRange([0xC1, .. U16(2, false), 0xF8, 0x31, 0x44]); // EndPage PageCopies 2
        b.AddRange([0xC0, 0x02, 0xF8, 0x25, 0x43, 0xC1, .. U16(1, false), 0xF8, 0x31, 0x44]); // page 2
        b.Add(0x42); // EndSession
        return b.ToArray();
    }

    public static byte[] DscPostScript() => Ascii(
        "%!PS-Adobe-3.0\n%%Pages: 2\n%%EndComments\n%%BeginProlog\n%%EndProlog\n%%BeginSetup\n" +
        "%%BeginFeature: *Duplex DuplexNoTumble\n<</Duplex true /Tumble false>> setpagedevice\n%%EndFeature\n" +
        "%%BeginFeature: *ColorModel CMYK\n<</ProcessColorModel /DeviceCMYK>> setpagedevice\n%%EndFeature\n%%EndSetup\n" +
        "%%Page: 1 1\n%%BeginPageSetup\n%%EndPageSetup\n1 0 0 setrgbcolor\n0 0 100 100 rectfill\nshowpage\n" +
        "%%Page: 2 2\n%%BeginPageSetup\n%%EndPageSetup\nshowpage\n%%Trailer\n%%EOF\n");
}
