/*
 * Base for option sets that pack into an Int32. ToString turns the number from ToInt32 into
 * uppercase hex.
 */
using TALMEVIO.VPSX.DataType.Base;
using System.Globalization;

namespace TALMEVIO.VPSX.DataType.Base;

public abstract class AbstractOptions : IIntergerValue
{

    public abstract Int32? ToInt32();

    public abstract string ToDebugString();

    public bool IsValid { get; set; }

    public override string? ToString()
    {
        Int32? i = ToInt32();
        // Returns null when IsValid is false or there is no number. Otherwise 26 gives "1A" and -1
        // gives "FFFFFFFF".
        if (!IsValid || !i.HasValue)
            return null;

        return i.Value.ToString("X", CultureInfo.InvariantCulture);
    }
}
