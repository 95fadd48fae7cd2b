/*
 * Converts policy-engine applied-rule results to and from their serializable model, in both
 * directions. Each direction maps the rule list, the actions and the per-rule matched conditions
 * field by field. The element conversions are delegated to other extension methods through
 * ToTransformedList, so the two methods here only pair up the matching fields.
 */
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public static class PolicyAppliedRulesExtensions
    {
        /// <summary>
        /// Rebuilds the engine's AppliedRules from the stored model, so it is the inverse of
        /// ToSerializable below. The model's MatchedConditions feeds the engine's
        /// RuleMatchedConditions, whose names differ.
        /// </summary>
        public static TALMEVIO.Policy.Rules.AppliedRules ToAppliedRules(this PolicyAppliedRules r)
        {
            return new TALMEVIO.Policy.Rules.AppliedRules()
            {
                Rules = r.Rules.ToTransformedList((policyRule) =>
                {
                    return policyRule.ToRule();
                }),
                Actions = r.Actions.ToRuleActions(),
                RuleMatchedConditions = r.MatchedConditions.ToTransformedList((mc) => mc.ToMatchedConditions())
            };
        }

        /// <summary>
        /// Field for field, this mirrors ToAppliedRules, so a value converted out and back passes
        /// through the same three lists.
        /// </summary>
        public static PolicyAppliedRules ToSerializable(this TALMEVIO.Policy.Rules.AppliedRules r)
        {
            return new PolicyAppliedRules()
            {
                Rules = r.Rules.ToTransformedList((policyRule) =>
                {
                    return policyRule.ToSerializable();
                }),
                Actions = r.Actions.ToSerializable(),
                MatchedConditions = r.RuleMatchedConditions.ToTransformedList((mc) => mc.ToSerializable())
            };
        }

        public static PolicyAppliedRuleMatchedConditions ToSerializable(this TALMEVIO.Policy.Rules.AppliedRuleMatchedConditions ruleConditions)
        {
            return new PolicyAppliedRuleMatchedConditions()
            {
                RuleAlias = ruleConditions.RuleAlias,
                MatchedConditions = ruleConditions.MatchedConditions.ToTransformedList((c) => c.ToSerializable())
            };
        }

        /// <summary>
        /// RuleAlias is copied as it stands, while each matched condition is converted on its own
        /// by ToCondition.
        /// </summary>
        public static TALMEVIO.Policy.Rules.AppliedRuleMatchedConditions ToMatchedConditions(this PolicyAppliedRuleMatchedConditions ruleConditions)
        {
            return new TALMEVIO.Policy.Rules.AppliedRuleMatchedConditions()
            {
                RuleAlias = ruleConditions.RuleAlias,
                MatchedConditions = ruleConditions.MatchedConditions.ToTransformedList((c) => c.ToCondition())
            };
        }
    }
}
