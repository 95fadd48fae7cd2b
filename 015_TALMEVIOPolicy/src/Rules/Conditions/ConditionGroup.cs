/*
 * Combines child conditions with AND or OR logic and is itself a condition, so groups nest and a
 * rule is a top-level group. TryToApply evaluates the children in order and reports which ones
 * held, and ShouldApply wraps it for use as a nested child. FindMatchingConditions instead walks
 * the whole tree and collects every matching leaf regardless of group logic.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Services;

namespace TALMEVIO.Policy.Rules.Conditions
{
	public class ConditionGroup : Condition
	{
		public enum GroupType
		{
			AND,
			OR
		}

		/// <summary>
		/// Names each concrete type allowed as an element of the serialized Conditions array;
		/// XmlSerializer cannot write or read a child of any other type here.
		/// </summary>
		[XmlArray("Conditions", Namespace = "")]
		[XmlArrayItem(typeof(ADGroupCondition))]
		[XmlArrayItem(typeof(CommentCondition))]
		[XmlArrayItem(typeof(ConditionGroup))]
		[XmlArrayItem(typeof(DayOfWeekCondition))]
		[XmlArrayItem(typeof(DocumentCondition))]
		[XmlArrayItem(typeof(DriverNameCondition))]
		[XmlArrayItem(typeof(IsColorCondition))]
		[XmlArrayItem(typeof(IsSimplexCondition))]
		[XmlArrayItem(typeof(LocationCondition))]
		[XmlArrayItem(typeof(PagesCondition))]
		[XmlArrayItem(typeof(PrinterNameCondition))]
		[XmlArrayItem(typeof(SizeCondition))]
		[XmlArrayItem(typeof(TimeOfDayCondition))]
		[XmlArrayItem(typeof(UserCondition))]
		public List<Condition> Conditions { get; set; }
		public GroupType LogicType { get; set; }

		public ConditionGroup() : base()
		{
			Conditions = new List<Condition>();
			LogicType = GroupType.AND;
		}

		public ConditionGroup(GroupType type_, IEnumerable<Condition> conds_)
		{
			LogicType = type_;
			Conditions = new List<Condition>(conds_);
		}

		public bool TryToApply(IJobMetadata job, out List<Condition> matchedConditions)
		{
			matchedConditions = new List<Condition>();

			// An empty group never matches, under either logic type.
			if (Conditions.Count == 0)
			{
				return false;
			}

			bool isTrue;
			switch (LogicType)
			{
				case GroupType.AND:
					foreach (var condition in Conditions)
					{
						isTrue = condition.ShouldApply(job);
						Log.Debug($"Should '{condition.ToString()}' condition apply? {isTrue}");

						// AND stops at the first false child, so later children are not evaluated;
						// on failure the out list still holds the children that passed before it.
						if (!isTrue)
						{
							return false;
						}

						matchedConditions.Add(condition);
					}
					return true;
				case GroupType.OR:
				// Any other LogicType value is treated as OR; every child is evaluated, e.g.
				// [true, false, true] returns true with two matched conditions.
				default:
					foreach (var condition in Conditions)
					{
						isTrue = condition.ShouldApply(job);
						Log.Debug($"Should '{condition}' condition apply? {isTrue}");
						if (isTrue)
						{
							matchedConditions.Add(condition);
						}
					}

					return matchedConditions.Count != 0;
			}
		}

		public override bool ShouldApply(IJobMetadata job)
		{
			List<Condition> matchedConditions;

			return TryToApply(job, out matchedConditions);
		}

		public List<Condition> FindMatchingConditions(IJobMetadata job)
		{
			var matches = new List<Condition>();
			foreach (var cond in Conditions)
			{
				// Nested groups are flattened: their matching leaves are added even when the
				// nested group as a whole would not match, such as one true child of a failing
				// AND.
				var group = cond as ConditionGroup;
				if (group != null)
				{
					matches.AddRange(group.FindMatchingConditions(job));
				}
				else if (cond.ShouldApply(job))
				{
					matches.Add(cond);
				}
			}
			return matches;
		}

		public override string GetConditionName()
		{
			return LogicType == GroupType.AND ? Strings.ConditionAnd : Strings.ConditionOr;
		}
	}
}
