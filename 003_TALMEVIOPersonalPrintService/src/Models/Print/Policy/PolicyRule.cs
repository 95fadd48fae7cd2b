/*
 * Describes one named policy rule: whether it is active, its conditions, a ConditionLogic string
 * and its actions.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyRule
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public string ConditionLogic { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is null only if set to null.
        /// </summary>
        public List<PolicyCondition> Conditions { get; set; } = new List<PolicyCondition>();

        public PolicyActions Actions { get; set; }
    }
}
