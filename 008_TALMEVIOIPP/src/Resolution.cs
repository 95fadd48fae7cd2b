
namespace TALMEVIO.IPP
{
    /// <summary>
    /// Represents the resolution of media or similar.
    /// </summary>
    public class Resolution
    {
        /// <summary>
        /// Numeric values follow the IPP resolution unit encoding: 3 for dots per inch, 4 for dots
        /// per centimetre.
        /// </summary>
        public enum UnitType
        {
            UNKNOWN = -1,
            DPI = 3,
            DPC = 4,
        }

        /// <summary>
        /// Gets X resolution in the <see cref="Unit"/>.
        /// </summary>
        public int XResolution { get; private set; }

        /// <summary>
        /// Gets Y resolution in the <see cref="Unit"/>.
        /// </summary>
        public int YResolution { get; private set; }

        /// <summary>
        /// Gets resolution units (dots per inch or dots per centimeter).
        /// </summary>
        public UnitType Unit { get; private set; }


        /// <summary>
        /// Creates a Null (undefined) resolution
        /// </summary>
        public Resolution()
        {
            // The undefined resolution is 0x0 dpi, so it compares equal to an explicit
            // Resolution(0, 0, DPI).
            XResolution = 0;
            YResolution = 0;
            Unit = UnitType.DPI;
        }


        public Resolution(int x, int y, UnitType units)
        {
            XResolution = x;
            YResolution = y;
            Unit = units;
        }

        public override string ToString()
        {
            // UNKNOWN units print with no suffix, e.g. "300x300 ".
            string unit = "";
            switch (Unit)
            {
                case UnitType.DPI:
                    unit = "dpi";
                    break;
                case UnitType.DPC:
                    unit = "dpc";
                    break;
            }

            return $"{XResolution}x{YResolution} {unit}";
        }


        public override bool Equals(object obj)
        {
            if (!(obj is Resolution)) return false;
            var res2 = (Resolution)obj;
            return XResolution == res2.XResolution
                && YResolution == res2.YResolution
                && Unit == res2.Unit;
        }

        public override int GetHashCode()
        {
            // Hashes the same text ToString builds, so equal resolutions give equal hashes;
            // UNKNOWN and other unlisted units share a blank suffix.
            return ToString().GetHashCode();
        }

    }
}
