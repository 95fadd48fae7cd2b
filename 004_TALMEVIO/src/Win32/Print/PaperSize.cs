/*
 * Pairs a paper size name and 16-bit value with a width and height; converting to a string gives
 * only the name.
 */
namespace TALMEVIO.Win32.Print;

public class PaperSize
{
    public string Name { get; set; } = string.Empty;
    public ushort Value { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }


    public override string ToString()
    {
        return Name;
    }
}
