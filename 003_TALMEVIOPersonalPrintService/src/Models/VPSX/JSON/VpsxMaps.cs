namespace TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON
{
    /// <summary>
    /// Floor plan images of a location (MAPS_GetImageList).
    /// </summary>
    public class VpsxMaps
    {
        public List<VpsxMap>? maps { get; set; }
    }

    /// <summary>
    /// One floor plan image file.
    /// </summary>
    public class VpsxMap
    {
        public string? filename { get; set; }
    }
}
