namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "FloorPlan": how the floor plan of printers is shown.
/// </summary>
public class FloorPlanConfigModel
{
    /// <summary>
    /// Draws a grid over the floor plan image.
    /// </summary>
    public bool ShowFloorPlanGrid { get; set; }
}
