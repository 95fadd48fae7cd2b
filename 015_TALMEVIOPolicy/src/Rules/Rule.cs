/*
 * A named, describable rule: its own conditions decide whether it matches, and its Actions say
 * what to do to a matching job; new rules start active with a fresh action set.
 */
using TALMEVIO.Logging;
using TALMEVIO.Policy.Rules.Conditions;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Rules
{
	public class Rule : ConditionGroup
	{
		public string Alias { get; set; }
		public string Description { get; set; }
		public RuleActions Actions { get; set; }
		public bool IsActive { get; set; } = true;

		public Rule() : base()
		{
			Actions = new RuleActions();
		}
	}
}
