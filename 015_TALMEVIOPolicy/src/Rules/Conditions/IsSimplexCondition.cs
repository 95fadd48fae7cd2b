namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Condition class to check whether or not a job is simplex.
  /// </summary>
  public class IsSimplexCondition : BooleanCondition
  {
    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public IsSimplexCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided value.
    /// </summary>
    /// <param name="testVal">The value to test against when checking this condition.</param>
    public IsSimplexCondition(bool testVal) : base(testVal)
    {
      // Done.
    }

    /// <summary>
    /// Retrieves whether or not this job is simplex.
    /// </summary>
    /// <param name="job"><see cref="IJobMetadata"/> instance to check.</param>
    /// <returns>True if the job is simplex, false otherwise.</returns>
    public override bool GetValueToCheck(IJobMetadata job)
    {
      // Simplex is defined here as not duplex, so a job reporting IsDuplex false always counts as
      // simplex.
      return !job.IsDuplex;
    }

    /// <summary>
    /// Retrieves a string with the human-readable name of this condition.
    /// </summary>
    /// <returns>A string with the human-readable name of this condition.</returns>
    public override string GetConditionName()
    {
      // Display name used when the condition is rendered as text.
      return Strings.ConditionSimplex;
    }
  }
}
