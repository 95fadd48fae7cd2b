/*
 * Matches a job on the directory groups of its user, handing the job's group list to the
 * multi-value string matching of the base class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TALMEVIO.Policy.Services;

namespace TALMEVIO.Policy.Rules.Conditions
{
	public class ADGroupCondition : MultiValueStringCondition
	{
		public ADGroupCondition() : base()
		{
		}

		public ADGroupCondition(StringOperator operator_, string group_)
		{
			Value = group_;
			Operator = operator_;
		}

		public override string GetConditionName() { return Strings.ConditionADGroup; }
		public override string ToString()
		{
			return $"{GetConditionName()} {StringCondition.OperatorToString(Operator)} {Value}";
		}

		public override List<string> GetValuesToCheck(IJobMetadata job)
		{
			// A job with no group list is treated as belonging to no groups rather than failing.
			return job.UserGroups ?? new List<string>();
		}
	}
}
