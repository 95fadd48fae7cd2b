/*
 * Wraps a nullable bool whose text form is Y or N. Implicit conversions to and from bool and
 * string let it stand in where either is expected.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.DataType;

public class YNBoolean
{
    public bool? Value { get; set; }

    /// <summary>
    /// Null or empty text gives a null Value. Any other text is true only if it is Y in either
    /// case, so "N", "yes" and "1" all give false.
    /// </summary>
    public static YNBoolean FromString(string? input) => string.IsNullOrEmpty(input) ? new() : new() { Value = input.Equals("Y", StringComparison.OrdinalIgnoreCase) };

    public static implicit operator YNBoolean(bool input) => new() { Value = input };

    /// <summary>
    /// A null Value converts to false, and a null YNBoolean reference throws on this conversion.
    /// </summary>
    public static implicit operator bool(YNBoolean input) => input.Value.GetValueOrDefault();

    public static implicit operator string?(YNBoolean input) => input.ToString();

    public static implicit operator YNBoolean(string? input) => FromString(input);

    public override string? ToString()
    {
        if (!Value.HasValue)
            return null;

        return Value.Value ? "Y" : "N";
    }

    /// <summary>
    /// Unlike ToString, this never returns null: an unset value shows as "&lt;NULL&gt;".
    /// </summary>
    public string ToDisplayString()
    {
        if (!Value.HasValue)
            return "<NULL>";

        return Value.Value ? "Yes" : "No";
    }
}
