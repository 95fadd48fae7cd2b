using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A group of conditions with a logic type, "AND" or "OR".
    /// </summary>
    public class PolicyConditionGroup
    {
        public string LogicType { get; set; }
        public List<PolicyCondition> Conditions { get; set; }
    }
}
