/*
 * Pairs a bin name with its numeric value; converting to a string gives only the name.
 */
namespace TALMEVIO.Win32.Print;

public class InputBin
{
    public string Name { get; set; } = string.Empty;
    public ushort Value { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
