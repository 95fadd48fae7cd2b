namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Condition class to evaluate the page count of a print job.
  /// </summary>
  public class PagesCondition : IntegerCondition
  {
    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public PagesCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided comparison operator, and the value to compare against. 
    /// </summary>
    /// <param name="operator_">The comparison operator to use when validating against this condition.</param>
    /// <param name="value_">The integer value to compare against when validating against this condition.</param>
    public PagesCondition(IntegerOperator operator_, int value_) : base(operator_, value_)
    {
      // Done.
    }

    /// <summary>
    /// Retrieves the page count of the job.
    /// </summary>
    /// <param name="job">Job metadata instance to query.</param>
    /// <returns>The page count of the given job.</returns>
    public override long GetValueToCheck(IJobMetadata job)
    {
      // The page count is widened to long to fit the shared integer comparison.
      return job.Pages;
    }

    /// <summary>
    /// Retrieves a string with the human-readable name of this condition.
    /// </summary>
    /// <returns>A string with the human-readable name of this condition.</returns>
    public override string GetConditionName()
    {
      // Display name used when the condition is rendered as text.
      return Strings.ConditionPages;
    }
  }
}
