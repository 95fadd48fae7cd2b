namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Abstract base condition class to evaluate integer values passed in from a JobMetadata object with policy-defined comparison values.
  /// </summary>
  public abstract class IntegerCondition : Condition
  {
    /// <summary>
    /// Retrieves the integer value to evaluate from the given job metadata.
    /// </summary>
    /// <param name="job"><see cref="IJobMetadata"/> object to retrieve comparison value from.</param>
    /// <returns>The integer value to compare against this condition's defined value.</returns>
    public abstract long GetValueToCheck(IJobMetadata job);

    /// <summary>
    /// Gets or sets the integer value that GetValueToCheck will be compared against.
    /// </summary>
    public long Value { get; set; }

    /// <summary>
    /// Gets or sets the integer operator to use when comparing the integer being checked with GetValueToCheck against this condition's internal value, Value.
    /// </summary>
    public IntegerOperator Operator { get; set; }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public IntegerCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided comparison operator, and the value to compare against. 
    /// </summary>
    /// <param name="operator_">The comparison operator to use when validating against this condition.</param>
    /// <param name="value_">The integer value to compare against when validating against this condition.</param>
    public IntegerCondition(IntegerOperator operator_, long value_) : this()
    {
      Operator = operator_;
      Value = value_;
    }

    /// <summary>
    /// Evaluate the job metadata passed in against this condition. If the job metadata is matched by this condition, true is returned. False otherwise. 
    /// </summary>
    /// <param name="job">The job metadata object to validate against this condition.</param>
    /// <returns>True if the job is matched by this condition, false otherwise.</returns>
    public override bool ShouldApply(IJobMetadata job)
    {
      // The value comes from the derived class; this base only applies the operator, so one switch
      // serves page count, file size and any other integer trait.
      long testVal = GetValueToCheck(job);
      switch (Operator)
      {
        case IntegerOperator.GREATER_THAN:
          return testVal > Value;
        case IntegerOperator.GREATER_THAN_OR_EQUAL_TO:
          return testVal >= Value;
        case IntegerOperator.LESS_THAN:
          return testVal < Value;
        case IntegerOperator.LESS_THAN_OR_EQUAL_TO:
          return testVal <= Value;
        case IntegerOperator.EQUAL_TO:
          return testVal == Value;
        case IntegerOperator.NOT_EQUAL_TO:
          return testVal != Value;
        // An operator outside the six known values never matches, so a rule with an unrecognised
        // operator never applies.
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
      // Stays empty for an unknown operator, giving "name  value" with a double space rather than
      // throwing.
      string op = "";
      switch (Operator)
      {
        case IntegerOperator.GREATER_THAN:
          op = Strings.GreaterThan;
          break;
        case IntegerOperator.GREATER_THAN_OR_EQUAL_TO:
          op = Strings.GreaterThanOrEqualTo;
          break;
        case IntegerOperator.LESS_THAN:
          op = Strings.LessThan;
          break;
        case IntegerOperator.LESS_THAN_OR_EQUAL_TO:
          op = Strings.LessThanOrEqualTo;
          break;
        case IntegerOperator.EQUAL_TO:
          op = Strings.EqualTo;
          break;
        case IntegerOperator.NOT_EQUAL_TO:
          op = Strings.NotEqualTo;
          break;
      }
      // Example: a page condition with GREATER_THAN and 10 renders as the page condition name, the
      // localised "greater than" text, then 10.
      return $"{GetConditionName()} {op} {Value}";
    }
  }
}
