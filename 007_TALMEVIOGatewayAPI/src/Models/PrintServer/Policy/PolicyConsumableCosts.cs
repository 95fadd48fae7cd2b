namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Per-page consumable costs of a printer type; values may be numbers or strings.
    /// </summary>
    public class PolicyConsumableCosts
    {
        public string PrinterType { get; set; }
        public object MonochromeCost { get; set; }
        public object ColorCost { get; set; }
        public object MonochromeEconomodeCost { get; set; }
        public object ColorEconomodeCost { get; set; }
    }
}
