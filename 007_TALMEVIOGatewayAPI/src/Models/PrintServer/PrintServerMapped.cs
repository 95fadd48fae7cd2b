using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    public class PrintServerMapList
    {
        /// <summary>
        /// The maps located in the TALMEVIO <c>install\maps</c> folder.
        /// </summary>
        public List<PrintServerMap>? Maps { get; set; }
    }

    public class PrintServerMap
    {
        public string? Location { get; set; }

        public string? Filename { get; set; }

        /// <summary>
        /// Date and size stay as strings exactly as the server lists them; no parsing happens here.
        /// </summary>
        public string? FileDate { get; set; }
        public string? FileSize { get; set; }
    }
}
