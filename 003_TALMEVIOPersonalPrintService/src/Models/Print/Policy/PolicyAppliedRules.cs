/*
 * Records which policy rules applied to a job, the resulting actions, and, per rule alias, which
 * conditions matched. Each of the three properties may be null.
 */
using System.Collections.Generic;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyAppliedRules
    {
        public List<PolicyRule>? Rules { get; set; }
        public PolicyActions? Actions { get; set; }
        public List<PolicyAppliedRuleMatchedConditions>? MatchedConditions { get; set; }
    }

    public class PolicyAppliedRuleMatchedConditions
    {
        public string RuleAlias { get; set; }

        public List<PolicyCondition> MatchedConditions { get; set; }
    }
}
