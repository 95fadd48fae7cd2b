/*
 * Privacy flag set stored through HexAccessString, whose first raw word is read as
 * PrivateDataType1.
 */
using TALMEVIO.Gateway.API.Models.Security;

namespace TALMEVIO.Gateway.API.Models.Privacy;

public class PrivacyFlags : HexAccessString
{
    public PrivacyFlags() : base(1) { }
    public PrivacyFlags(params uint[] rawFlags) : base(rawFlags) { }
    public PrivacyFlags(string str) : base(str) { }
    public PrivacyFlags(PrivateDataType1 flags1) : base((uint)flags1) { }
    
    /// <summary>
    /// An empty flag array reads as PrivateDataType1.None instead of throwing on index 0.
    /// </summary>
    public PrivateDataType1 PrivacyDataTypes1 => RawFlags.Length == 0 ? PrivateDataType1.None : (PrivateDataType1)RawFlags[0];

    public static bool TryParse(string str, out PrivacyFlags flags)
    {
        // Wraps the base parser, giving null flags and false on failure.
        if (TryParse(str, out uint[] raw, out _))
        {
            flags = new PrivacyFlags(raw);
            return true;
        }

        flags = null;
        return false;
    }
}
