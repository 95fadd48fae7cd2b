/*
 * Pairs a media type name with its 32-bit value; converting to a string gives only the name.
 */
namespace TALMEVIO.Win32.Print;

public class MediaType
{
    public string Name { get; set; } = string.Empty;
    public uint Value { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
