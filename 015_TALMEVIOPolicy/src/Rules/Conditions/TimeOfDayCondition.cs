using System;
using System.Globalization;

namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Condition class to evaluate the arrival time of a print job.
  /// </summary>
  public class TimeOfDayCondition : Condition
  {
    /// <summary>
    /// Gets s the time-of-day (number of seconds since midnight) from a DateTime object.
    /// </summary>
    /// <param name="dt_">The DateTtime object to perform the calculation upon.</param>
    /// <returns>The time-of-day as a number of seconds since midnight from the given DateTime object.</returns>
    public static int GetTimeOfDay(DateTime dt_)
    {
      // Fractional seconds are truncated by the cast; 13:45:30.9 gives 49530.
      return (int) dt_.TimeOfDay.TotalSeconds;
    }

    /// <summary>
    /// Gets time-of-day that will be used to compare against the expected job arrival time.
    /// </summary>
    public int Value { get; set; }

    /// <summary>
    /// Gets an <see cref="TimeOperator"/> enum value that dictates how to compare the job
    /// arrival time against this condition's Value.
    /// </summary>
    public TimeOperator Operation { get; set; }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public TimeOfDayCondition() : base()
    {
      // With -1 and ON_OR_BEFORE, a job time of zero or more never satisfies the default
      // condition.
      Value = -1;
      Operation = TimeOperator.ON_OR_BEFORE;
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided comparison operator and time to compare against. 
    /// </summary>
    /// <param name="operation_">The comparison operator to use when validating against this condition.</param>
    /// <param name="time_">The time-of-day to compare against when validating against this condition.</param>
    public TimeOfDayCondition(TimeOperator operation_, int time_) : this()
    {
      Value = time_;
      Operation = operation_;
    }

    /// <summary>
    /// Retrieves the human-readable condition name for this class.
    /// </summary>
    /// <returns>The human-readable condition name for this class.</returns>
    public override string GetConditionName()
    {
      return Strings.ConditionTimeOfDay;
    }

    /// <summary>
    /// Evaluate the job metadata passed in against this condition. If the job metadata is matched by this condition, true is returned. False otherwise. 
    /// </summary>
    /// <param name="job">The job metadata object to validate against this condition.</param>
    /// <returns>True if the job is matched by this condition, false otherwise.</returns>
    public override bool ShouldApply(IJobMetadata job)
    {
      // Value and job.TimeOfDay are both seconds since midnight, and both bounds are inclusive.
      switch (Operation)
      {
        case TimeOperator.ON_OR_BEFORE:
          return job.TimeOfDay <= Value;
        case TimeOperator.ON_OR_AFTER:
          return job.TimeOfDay >= Value;
        // An unrecognised operation never matches.
        default:
          return false;
      }
    }

    /// <summary>
    /// Generates and returns a human-readable string representation of this object. 
    /// </summary>
    /// <returns>A human-readable string representation of this object.</returns>
    public override string ToString()
    {
      // Every operation other than ON_OR_AFTER is shown as "on or before".
      string operationName = Operation == TimeOperator.ON_OR_AFTER ? Strings.OnOrAfter : Strings.OnOrBefore;
      TimeSpan ts = TimeSpan.FromSeconds(Value);
      // The fixed date only carries the time for formatting; the day part of the TimeSpan is
      // dropped.
      var formattedDt = new DateTime(2000, 01, 01).Add(ts);
      // The en-US short time pattern is used regardless of the current culture, for example 49530
      // gives "1:45 PM".
      return $"{GetConditionName()} {operationName} {formattedDt.ToString("t", CultureInfo.GetCultureInfo("en-US"))}";
    }
  }
}
