namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// Which print server printers to list, and which page of them. The print server pages from a
    /// printer (PrinterName, PrinterLongName, VPSID) by Scroll printers, forward or backward.
    /// </summary>
    public class VpsxPrinterPagingMask
    {
        public string? SearchText { get; set; }

        public string? PrinterName { get; set; }

        public string? PrinterLongName { get; set; }

        public string? VPSID { get; set; }

        /// <summary>
        /// Only printers at this location.
        /// </summary>
        public string? Location { get; set; }

        public int ItemsPerPage { get; set; } = 10;

        public int Scroll { get; set; }

        public bool Color { get; set; }

        public bool Duplex { get; set; }

        public bool Staple { get; set; }

        public bool SecureRelease { get; set; }

        public bool PersonalQ { get; set; }

        public bool MobilePrint { get; set; }

        /// <summary>
        /// Only printers with custom property 01.
        /// </summary>
        public bool UserProp01 { get; set; }

        /// <summary>
        /// Only printers with custom property 02.
        /// </summary>
        public bool UserProp02 { get; set; }

        /// <summary>
        /// Only printers with custom property 03.
        /// </summary>
        public bool UserProp03 { get; set; }

        /// <summary>
        /// Only printers with custom property 04.
        /// </summary>
        public bool UserProp04 { get; set; }

        /// <summary>
        /// Only printers with custom property 05.
        /// </summary>
        public bool UserProp05 { get; set; }

        /// <summary>
        /// Only printers with custom property 06.
        /// </summary>
        public bool UserProp06 { get; set; }

        /// <summary>
        /// Only printers with custom property 07.
        /// </summary>
        public bool UserProp07 { get; set; }

        /// <summary>
        /// Only printers with custom property 08.
        /// </summary>
        public bool UserProp08 { get; set; }

        /// <summary>
        /// Only printers with custom property 09.
        /// </summary>
        public bool UserProp09 { get; set; }
    }
}
