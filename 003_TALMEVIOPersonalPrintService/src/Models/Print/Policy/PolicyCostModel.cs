using TALMEVIO.Policy.Costs;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

/// <summary>
/// Defines an object that represents a cost model for printing which can be serialized to and from JSON in
/// policy configurations.
/// </summary>
public class PolicyCostModel
{
    /// <summary>
    /// The currency symbol to use when displaying or printing costs.
    /// </summary>
    public string Currency { get; set; }
    /// <summary>
    /// The list of printer types that this cost model applies to.
    /// </summary>
    public List<PolicyConsumableCosts> PrinterTypes { get; set; }
    /// <summary>
    /// The list of paper sizes that this cost model applies to.
    /// </summary>
    public List<PolicyPaperSizeCosts> PaperSizes { get; set; }
}
