namespace TALMEVIO.Win32;

/// <summary>
/// The encryption level of a remote desktop client connection. It is a single byte in the native
/// client info structure.
/// </summary>
public enum EncryptionLevel : byte
{
    None = 0,
    Low = 1,
    ClientCompatible = 2,
    High = 3,
    FipsCompliant = 4,
}
