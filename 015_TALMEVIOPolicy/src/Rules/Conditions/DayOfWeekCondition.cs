/*
 * Matches a job by weekday using bit flags: Value can select several days, and the job's day flags
 * are tested against it with a bitwise AND.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TALMEVIO.Policy.Rules.Conditions
{
	public class DayOfWeekCondition : Condition
	{
		public DayOfWeekFlag Value { get; set; }
		public DayOfWeekOperator Operation { get; set; }

		public DayOfWeekCondition()
		{
			Value = DayOfWeekFlag.NONE;
			Operation = DayOfWeekOperator.IS;
		}

		public DayOfWeekCondition(DayOfWeekOperator operation_, DayOfWeekFlag flags_)
		{
			Value = flags_;
			Operation = operation_;
		}

		public override bool ShouldApply(IJobMetadata job)
		{
			switch(Operation)
			{
				// IS matches when the job's day is among the selected ones; with Value
				// Saturday|Sunday a Sunday job matches and a Monday job does not. With no day bits
				// set, IS never matches and IS_NOT always does.
				case DayOfWeekOperator.IS: return (Value & job.DayOfWeek) != 0;
				case DayOfWeekOperator.IS_NOT: return (Value & job.DayOfWeek) == 0;
				// An unrecognized operator never matches.
				default: return false;
			}
		}

		public override string GetConditionName() { return Strings.ConditionDayOfWeek; }
		public override string ToString()
		{
			// Any operator other than IS is shown as IsNot.
			var operatorValue = Operation == DayOfWeekOperator.IS ? Strings.Is : Strings.IsNot;
			var monday = Value.HasFlag(DayOfWeekFlag.MONDAY);
			var tuesday = Value.HasFlag(DayOfWeekFlag.TUESDAY);
			var wednesday = Value.HasFlag(DayOfWeekFlag.WEDNESDAY);
			var thursday = Value.HasFlag(DayOfWeekFlag.THURSDAY);
			var friday = Value.HasFlag(DayOfWeekFlag.FRIDAY);
			var saturday = Value.HasFlag(DayOfWeekFlag.SATURDAY);
			var sunday = Value.HasFlag(DayOfWeekFlag.SUNDAY);

			// Days are listed in Monday-to-Sunday order however the flags were set; an empty
			// selection ends the text right after the operator.
			var daysOfWeek = new List<string>();

			if (monday)
			{
				daysOfWeek.Add(Strings.Monday);
			}

			if (tuesday)
			{
				daysOfWeek.Add(Strings.Tuesday);
			}

			if (wednesday)
			{
				daysOfWeek.Add(Strings.Wednesday);
			}

			if (thursday)
			{
				daysOfWeek.Add(Strings.Thursday);
			}

			if (friday)
			{
				daysOfWeek.Add(Strings.Friday);
			}

			if (saturday)
			{
				daysOfWeek.Add(Strings.Saturday);
			}

			if (sunday)
			{
				daysOfWeek.Add(Strings.Sunday);
			}

			return $"{GetConditionName()} {operatorValue} {string.Join(", ", daysOfWeek)}";
		}
	}
}
