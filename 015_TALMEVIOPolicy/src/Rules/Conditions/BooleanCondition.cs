/*
 * Base for yes/no conditions: a subclass picks which job flag to read, and the condition matches
 * when that flag equals the configured Value, which is false unless set.
 */
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Rules.Conditions
{
	public abstract class BooleanCondition : Condition
	{
		public abstract bool GetValueToCheck(IJobMetadata job);
		public bool Value { get; set; }

		public BooleanCondition() : base()
		{
		}

		public BooleanCondition(bool testVal_) : base()
		{
			Value = testVal_;
		}

		public override bool ShouldApply(IJobMetadata job)
		{
			return GetValueToCheck(job) == Value;
		}

		public override string ToString()
		{
			return GetConditionName() + " " + (Value ? Strings.IsTrue : Strings.IsFalse);
		}
	}
}
