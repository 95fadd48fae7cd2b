/*
 * Data holder that pairs a location name with a Child flag.
 */
namespace TALMEVIO.VPSX
{
    public class Location : SOAP.VPSXObject
    {
        public string Name { get; set; }

        public bool Child { get; set; }
    }
}
