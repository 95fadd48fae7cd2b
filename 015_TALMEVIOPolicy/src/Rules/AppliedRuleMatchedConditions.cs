/*
 * Pairs a rule's alias with the conditions that made it match, so a caller can report why each
 * applied rule fired.
 */
using TALMEVIO.Logging;
using TALMEVIO.Policy.Rules.Conditions;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Rules
{
	public class AppliedRuleMatchedConditions
	{
		public string RuleAlias { get; set; }
		public List<Condition> MatchedConditions { get; set; } = new List<Condition>();
		public AppliedRuleMatchedConditions() { }
		public AppliedRuleMatchedConditions(Rule rule, List<Condition> matchedConditions)
		{
			RuleAlias = rule.Alias;
			// Stores the caller's list itself rather than a copy.
			MatchedConditions = matchedConditions;
		}
	}
}
