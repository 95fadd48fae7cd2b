/*
 * Holds the outcome of running a rule list against a job: the contributing rules, their merged
 * actions and, per rule, the conditions that matched.
 */
using TALMEVIO.Logging;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Rules
{
	public class AppliedRules
	{
		public List<Rule> Rules { get; set; }
		public RuleActions Actions { get; set; }
		public List<AppliedRuleMatchedConditions> RuleMatchedConditions { get; set; }

		public AppliedRules() : base()
		{
			Rules = new List<Rule>();
			Actions = new RuleActions();
			RuleMatchedConditions = new List<AppliedRuleMatchedConditions>();
		}
	}
}
