/*
 * Describes one custom printer property: its position, name, icon key or URI, active flag and a
 * string-to-string map.
 */
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class PrintServerCustomPrinterProperty
{
    public int Index { get; set; }
    public string? Name { get; set; }
    public string? IconKey { get; set; }
    public Uri? IconUri { get; set; }
    public bool IsActive { get; set; }
    public Dictionary<string, string>? Strings { get; set; }
}
