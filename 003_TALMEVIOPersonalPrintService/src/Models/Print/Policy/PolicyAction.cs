/*
 * Carries one policy rule action between the policy engine's RuleAction and a serializable form.
 * Apply copies the stored flags onto a live RuleAction, and ToSerializable builds a PolicyAction
 * back from a RuleAction, dropping disabled actions.
 */
using System;
using TALMEVIO.Policy;
using TALMEVIO.Policy.Rules.Actions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyAction
    {
        public Boolean Value { get; set; }

        public Boolean UserCanOverride { get; set; }

        // If not null or empty, will set this value as the text/string value for the action's effect.
        public String ActionValue { get; set; }

        public String SourceRule { get; set; }

        public String SourceRuleDescription { get; set; }
    }

    public static class PolicyActionExtensions
    {
        public static void Apply(this PolicyAction a, RuleAction action)
        {
            action.Enabled = a.Value;
            action.AllowOverride = a.UserCanOverride;
            action.SourceRule = a.SourceRule;
            action.SourceRuleDescription = a.SourceRuleDescription;

            // ActionValue is written only when it is non-empty and only into a StringAction. Other
            // action kinds ignore it, and an empty value leaves the action's existing text
            // unchanged.
            if (!string.IsNullOrEmpty(a.ActionValue))
            {
                if (action is StringAction sa)
                {
                    sa.Value = a.ActionValue;
                }
            }
        }

        public static PolicyAction? ToSerializable(this RuleAction a)
        {
            // A disabled action serializes to null, so a PolicyAction built here always has Value
            // set to true.
            if (!a.Enabled) {
                return null;
            }

            // ActionValue ends up null when the action is not a StringAction.
            return new PolicyAction {
                Value = a.Enabled,
                UserCanOverride = a.AllowOverride,
                ActionValue = (a as StringAction)?.Value,
                SourceRule = a.SourceRule,
                SourceRuleDescription = a.SourceRuleDescription,
            };
        }
    }
}
