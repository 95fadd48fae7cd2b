namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// A mapping a session printer comes from: its type and the item it maps.
    /// </summary>
    public class VspaSessionPrinterSource
    {
        /// <summary>
        /// Mapping type, e.g. "user" or "terminal"
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The mapped item, e.g. the user or terminal name
        /// </summary>
        public string Item { get; set; }
    }
}
