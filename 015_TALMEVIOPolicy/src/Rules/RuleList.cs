/*
 * Evaluates an ordered list of rules against a job and merges the actions of every matching rule
 * into one result.
 */
using TALMEVIO.Logging;
using TALMEVIO.PDL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Policy.Rules
{
	public class RuleList
	{
		public List<Rule> Rules { get; set; }

		public RuleList()
		{
			Rules = new List<Rule>();
		}

		public RuleList(IEnumerable<Rule> rules_)
		{
			Rules = new List<Rule>(rules_);
		}

		public Rule FindFirstMatchingRule(IJobMetadata job)
		{
			// Returns null when no rule matches.
			return Rules.FirstOrDefault(p => p.ShouldApply(job));
		}

		public AppliedRules Apply(IJobMetadata job)
		{
			var merged = new AppliedRules();
			foreach (var policy in Rules)
			{
				List<Conditions.Condition> matchedConditions;
				if (policy.TryToApply(job, out matchedConditions))
				{
					// A matching rule is recorded only if it changed at least one merged action.
					if (merged.Actions.Apply(policy))
					{
						Log.Debug($"Applying actions from policy '{policy.Alias}'");
						merged.Rules.Add(policy);
						merged.RuleMatchedConditions.Add(new AppliedRuleMatchedConditions(policy, matchedConditions));
					}
					else
					{
						Log.Debug($"No additional actions required for policy '{policy.Alias}'");
					}
				}
			}

			// Afterwards, rules whose alias is not the source of any enabled action are dropped,
			// since a later rule may have taken over each action they set; when no action ends up
			// enabled, the list is left as built.
			if (merged.Actions.IsActionRequired)
			{
				var usedSet = new HashSet<string>();
				foreach (var action in merged.Actions.GetEnabledActions())
				{
					Log.Debug($"{action.Name} enabled due to policy '{action.SourceRule}'");
					usedSet.Add(action.SourceRule);
				}
				merged.Rules.RemoveAll(r => !usedSet.Contains(r.Alias));
			}


			return merged;
		}
	}
}
