using TALMEVIO.PersonalPrint.Service.Models.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Models.UI
{
    /// <summary>
    /// A printer placed on the floor plan, with its position at the current zoom.
    /// </summary>
    public class MapPrinter
    {
        public VpsxPrinter Printer { get; set; }

        public bool IsAlreadyInstalled { get; set; }

        /// <summary>
        /// Position on the shown floor plan, in pixels.
        /// </summary>
        public double LocX { get; private set; }

        public double LocY { get; private set; }

        /// <summary>
        /// Places the printer for a zoom level: its map coordinates are pixels of the floor plan
        /// image, kept within the image.
        /// </summary>
        public void Scale(double zoom, int imageWidth, int imageHeight)
        {
            var x = Math.Clamp(Printer?.MapX ?? 0, 0, Math.Max(imageWidth, 0));
            var y = Math.Clamp(Printer?.MapY ?? 0, 0, Math.Max(imageHeight, 0));

            LocX = x * zoom;
            LocY = y * zoom;
        }
    }
}
