using System.Globalization;
using System.Text.Json;

using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Policy.Costs;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

/// <summary>
/// Defines an object that contains the costs of printer consumables.
/// </summary>
/// <remarks>
/// This object is serializable to JSON and can be used in policy configurations.  The property values
/// may be numbers or strings.  If they are strings, they are parsed to doubles when converted to the
/// runtime class.
/// </remarks>
public class PolicyConsumableCosts
{
    /// <summary>
    /// The name of the printer type that these costs apply to.
    /// </summary>
    public string PrinterType { get; set; }
    /// <summary>
    /// The per-page cost of printing in monochrome.
    /// </summary>
    public object MonochromeCost { get; set; }
    /// <summary>
    /// The per-page cost of printing in color.
    /// </summary>
    public object ColorCost { get; set; }
    /// <summary>
    /// The per-page cost of printing in monochrome with the economode enabled.
    /// </summary>
    public object MonochromeEconomodeCost { get; set; }
    /// <summary>
    /// The per-page cost of printing in color with the economode enabled.
    /// </summary>
    public object ColorEconomodeCost { get; set; }
}

/// <summary>
/// Extension methods to serialize and deserialize the printer consumable costs.
/// </summary>
public static class PolicyConsumableCostsExtensions
{

    public static PrinterConsumableCosts ToPrinterConsumableCosts(this PolicyConsumableCosts c)
    {
        return new PrinterConsumableCosts()
        {
            PrinterType = c.PrinterType,
            MonochromeCost = ToDouble(c.MonochromeCost),
            ColorCost = ToDouble(c.ColorCost),
            MonochromeEconomodeCost = ToDouble(c.MonochromeEconomodeCost),
            ColorEconomodeCost = ToDouble(c.ColorEconomodeCost)
        };
    }

    /// <summary>
    /// Turns a cost that may be a double, a JSON number or text into a double. Null and unparsable
    /// text give 0.0 instead of throwing, so a bad cost silently counts as free.
    /// </summary>
    internal static double ToDouble(this object obj)
    {
        if (obj == null) return 0.0;

        if (obj is double dbl)
        {
            return dbl;
        }

        // A JsonElement holding a string is not a Number, so it falls through to the text parse
        // via ToString, which returns the raw string.
        if (obj is JsonElement elem)
        {
            if (elem.ValueKind==JsonValueKind.Number)
            {
                return elem.GetDouble();
            }
        }

        var str = obj.ToString();
        // The invariant culture means "0.05" parses as 0.05 and a comma is not read as a decimal
        // point. NumberStyles.Any also lets currency symbols and thousands separators through.
        if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out double val))
        {
            return 0.0;
        }
        return val;
    }

    /// <summary>
    /// The costs are written back as doubles, so the output always holds numbers even when the
    /// input held text.
    /// </summary>
    public static PolicyConsumableCosts ToSerializable(this PrinterConsumableCosts c)
    {
        return new PolicyConsumableCosts()
        {
            PrinterType = c.PrinterType,
            MonochromeCost = c.MonochromeCost,
            ColorCost = c.ColorCost,
            MonochromeEconomodeCost = c.MonochromeEconomodeCost,
            ColorEconomodeCost = c.ColorEconomodeCost,
        };
    }
}
