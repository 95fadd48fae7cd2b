/*
 * Holds a set of policy rules together with their cost model.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyData
    {
        public List<PolicyRule> Policies { get; set; }
            
        public PolicyCostModel CostModel { get; set; }
    }
}
