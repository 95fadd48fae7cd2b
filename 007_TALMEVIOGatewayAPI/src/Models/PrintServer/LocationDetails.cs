/*
 * Contents of one location: its child locations and the floor plan file name and size.
 */
using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class LocationDetails
{
    public List<Location> ChildLocations { get; set; }
    public string FloorPlanFilename { get; set; }
    public long FloorPlanSize { get; set; }
}
