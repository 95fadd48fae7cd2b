using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// The cost model: currency and the consumable and paper costs.
    /// </summary>
    public class PolicyCostModel
    {
        public string Currency { get; set; }
        public List<PolicyConsumableCosts> PrinterTypes { get; set; }
        public List<PolicyPaperSizeCosts> PaperSizes { get; set; }
    }
}
