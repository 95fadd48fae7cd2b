/*
 * Defines the contract every rule condition meets, a test against job metadata plus a display
 * name, and registers the derived condition types so XmlSerializer can read and write them where a
 * member is typed as the base class.
 */
using System;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Rules.Conditions
{
	/// <summary>
	/// This class contains details of a single rule condition
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(CommentCondition))]
	[XmlInclude(typeof(DayOfWeekCondition))]
	[XmlInclude(typeof(DocumentCondition))]
	[XmlInclude(typeof(DriverNameCondition))]
	[XmlInclude(typeof(ADGroupCondition))]
	[XmlInclude(typeof(IsColorCondition))]
	[XmlInclude(typeof(IsSimplexCondition))]
	[XmlInclude(typeof(LocationCondition))]
	[XmlInclude(typeof(PagesCondition))]
	[XmlInclude(typeof(PrinterNameCondition))]
	[XmlInclude(typeof(SizeCondition))]
	[XmlInclude(typeof(UserCondition))]
	[XmlInclude(typeof(ConditionGroup))]
	public abstract class Condition
	{
		public abstract bool ShouldApply(IJobMetadata job);
		public abstract string GetConditionName();
	}
}
