namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Paper cost and consumable multiplier of a paper size; values may be numbers or strings.
    /// </summary>
    public class PolicyPaperSizeCosts
    {
        public string PaperSize { get; set; }
        public object PaperCost { get; set; }
        public object ConsumableMultiplier { get; set; }
    }
}
