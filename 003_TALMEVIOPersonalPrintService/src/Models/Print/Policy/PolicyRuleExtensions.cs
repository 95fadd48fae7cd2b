using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Policy.Rules;
using TALMEVIO.Policy.Rules.Conditions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    /// <summary>
    /// Converts stored policy rules to and from the policy engine's rules.
    /// </summary>
    public static class PolicyRuleExtensions
    {
        /// <summary>
        /// The rule's conditions are combined by its ConditionLogic ("AND" or "OR"; AND when it
        /// cannot be read).
        /// </summary>
        public static Rule ToRule(this PolicyRule r)
        {
            return new Rule()
            {
                Alias = r.Name,
                Description = r.Description,
                IsActive = r.Active,
                LogicType = (r.ConditionLogic ?? string.Empty).ToUpperInvariant().ParseEnum(ConditionGroup.GroupType.AND),
                Conditions = r.Conditions.ToTransformedList((c) => c.ToCondition()),
                Actions = r.Actions.ToRuleActions()
            };
        }

        /// <summary>
        /// Inverse of ToRule.
        /// </summary>
        public static PolicyRule ToSerializable(this Rule r)
        {
            return new PolicyRule()
            {
                Name = r.Alias,
                Description = r.Description,
                Active = r.IsActive,
                ConditionLogic = r.LogicType.ToString(),
                Conditions = r.Conditions.ToSerializable(),
                Actions = r.Actions.ToSerializable()
            };
        }

        public static RuleList ToRuleList(this IEnumerable<PolicyRule> rules)
        {
            return new RuleList(rules.Select((r) => r.ToRule()));
        }
    }
}
