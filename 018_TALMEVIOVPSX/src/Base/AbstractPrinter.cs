/*
 * Base type for printer objects identified by a Name and ServerId pair. Equality, hashing and
 * ToString are all built on that pair, and Name and ServerId are compared without regard to case.
 */
using TALMEVIO.VPSX.DataType;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX.Base;

public abstract class AbstractPrinter : VPSXObject
{
    public string? Name { get; set; }
    public string? ServerId { get; set; }
    public string? LongName { get; set; }
    public StatusCode Status { get; set; }

    public override bool Equals(object? obj) => IsSamePrinter(obj);

    /// <summary>
    /// Returns true only when this Name and ServerId are both non-null, obj is an AbstractPrinter,
    /// and both values match ignoring case. A printer with either value null equals nothing, not
    /// even itself.
    /// </summary>
    public bool IsSamePrinter(object? obj)
    {
        if (Name != null && ServerId != null)
        {
            var p = obj as AbstractPrinter;
            if (p != null && Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                return ServerId.Equals(p.ServerId, StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }


    public override string ToString() => $"{GetType().FullName} {{Name={Name}, VPSID={ServerId}, QueryTime={QueryTime}}}";

    /// <summary>
    /// Hashes the text Name@ServerId ignoring case. "P1"/"S1" and "p1"/"s1" therefore get the same
    /// hash, which keeps it consistent with Equals.
    /// </summary>
    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name + "@" + ServerId);
}
