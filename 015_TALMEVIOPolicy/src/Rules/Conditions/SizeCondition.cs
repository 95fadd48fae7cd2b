namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Condition class to evaluate the size of a print job.
  /// </summary>
  public class SizeCondition : IntegerCondition
  {
    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public SizeCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided comparison operator, and the value to compare against. 
    /// </summary>
    /// <param name="operator_">The comparison operator to use when validating against this condition.</param>
    /// <param name="value_">The integer value to compare against when validating against this condition.</param>
    public SizeCondition(IntegerOperator operator_, long value_) : this()
    {
      // Sets the same two properties the base two-argument constructor would set.
      Operator = operator_;
      Value = value_;
    }

    /// <summary>
    /// Retrieves the file size of the job.
    /// </summary>
    /// <param name="job">Job metadata instance to query.</param>
    /// <returns>The file size of the given job.</returns>
    public override long GetValueToCheck(IJobMetadata job)
    {
      // The file size is compared in whatever unit IJobMetadata.FileSize reports; Value must use
      // the same unit.
      return job.FileSize;
    }

    /// <summary>
    /// Retrieves a string with the human-readable name of this condition.
    /// </summary>
    /// <returns>A string with the human-readable name of this condition.</returns>
    public override string GetConditionName()
    {
      // Display name used when the condition is rendered as text.
      return Strings.ConditionSize;
    }
  }
}
