namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Condition class to check whether or not the job is color.
  /// </summary>
  public class IsColorCondition : BooleanCondition
  {
    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public IsColorCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided value.
    /// </summary>
    /// <param name="testVal_">The value to test against when checking this condition.</param>
    public IsColorCondition(bool testVal_) : base(testVal_)
    {
      // Done.
    }

    /// <summary>
    /// Retrieves whether or not this job is color.
    /// </summary>
    /// <param name="job"><see cref="IJobMetadata"/> instance to check.</param>
    /// <returns>True if the job is color, false otherwise.</returns>
    public override bool GetValueToCheck(IJobMetadata job)
    {
      // The job's own colour flag is returned unchanged; BooleanCondition compares it with the
      // configured test value.
      return job.IsColor;
    }

    /// <summary>
    /// Retrieves a string with the human-readable name of this condition.
    /// </summary>
    /// <returns>A string with the human-readable name of this condition.</returns>
    public override string GetConditionName()
    {
      // Display name used when the condition is rendered as text.
      return Strings.ConditionColor;
    }
  }
}
