/*
 * Summary of one printer, with some fields mirroring VPSX as the trailing notes show. Status is
 * written as the enum name through JsonStringEnumConverter, and StatusString holds a text form
 * beside it.
 */
using System.Text.Json.Serialization;
using TALMEVIO.VPSX;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class PrinterBasicInfo
{
    public string Name { get; set; }
    public string SystemId { get; set; }
    public string IppUrl { get; set; }
    public string LongName { get; set; } // Vpsx: LongName

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public VpsxPrinterStatus Status { get; set; } // Vpsx: Status
    public string StatusString { get; set; } // Vpsx: Status

    public string Location { get; set; } // Vpsx: Location
    public string Department { get; set; } // Vpsx: Department
    public string Contact { get; set; } // Vpsx: Contact
    public VpsxDeviceProperties Properties { get; set; }

    public string Group { get; set; }
    /// <summary>
    /// The map coordinates and Connect are nullable, so an absent value stays null instead of
    /// becoming 0 or false.
    /// </summary>
    public int? MapX { get; set; }
    public int? MapY { get; set; }
    public bool? Connect { get; set; }
}
