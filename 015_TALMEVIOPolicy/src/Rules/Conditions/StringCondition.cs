using System;

namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Base condition class for retrieving a string value from a job metadata object and evaluating it against policy-defined comparison values.
  /// </summary>
  public abstract class StringCondition : Condition
  {
    /// <summary>
    /// Retrieves the string value to evaluate from the given job metadata.
    /// </summary>
    /// <param name="job"><see cref="IJobMetadata"/> object to retrieve comparison value from.</param>
    /// <returns>The string value to compare against this condition's defined value.</returns>
    public abstract string GetValueToCheck(IJobMetadata job);

    /// <summary>
    /// Gets or sets the string value that GetValueToCheck will be compared against.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the string comparison operator to use when comparing the string being checked with GetValueToCheck against this condition's Value.
    /// </summary>
    public StringOperator Operator { get; set; }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    public StringCondition() : base()
    {
      // Default state.
    }

    /// <summary>
    /// Initializes a new instance of this class with the provided comparison operator, and the value to compare against. 
    /// </summary>
    /// <param name="operator_">The comparison operator to use when validating against this condition.</param>
    /// <param name="value_">The string value to compare against when validating against this condition.</param>
    public StringCondition(StringOperator operator_, string value_) : this()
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
      // A null value from the job is treated as an empty string, so negative operators still apply
      // to it.
      string testVal = GetValueToCheck(job);
      if (testVal == null)
      {
        testVal = "";
      }

      // Every comparison is ordinal and ignores case, so "Report" and "REPORT" are considered
      // equal.
      switch (Operator)
      {
        case StringOperator.STARTS_WITH:
          return testVal.StartsWith(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.CONTAINS:
          return testVal.Contains(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.ENDS_WITH:
          return testVal.EndsWith(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.IS:
          return testVal.Equals(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.IS_NOT:
          return !testVal.Equals(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.DOES_NOT_CONTAIN:
          // IndexOf below zero means no case-insensitive occurrence, which is the inverse of
          // CONTAINS.
          return testVal.IndexOf(Value, StringComparison.OrdinalIgnoreCase) < 0;
        case StringOperator.DOES_NOT_START_WITH:
          return !testVal.StartsWith(Value, StringComparison.OrdinalIgnoreCase);
        case StringOperator.DOES_NOT_END_WITH:
          return !testVal.EndsWith(Value, StringComparison.OrdinalIgnoreCase);
        // An unrecognised operator never matches.
        default:
          return false;
      }
    }

    /// <summary>
    /// Retrieves the human-readable string representation of the given StringOperator enum.
    /// </summary>
    /// <param name="operator_">The StringOperator enum to convert to its human-readable string representation.</param>
    /// <returns>A human-readable string representation of the given StringOperator enum.</returns>
    public static string OperatorToString(StringOperator operator_)
    {
      // Maps each operator to its localised display text; used by ToString.
      switch (operator_)
      {
        case StringOperator.STARTS_WITH:
          return Strings.StartsWith;
        case StringOperator.CONTAINS:
          return Strings.Contains;
        case StringOperator.ENDS_WITH:
          return Strings.EndsWith;
        case StringOperator.IS:
          return Strings.Is;
        case StringOperator.IS_NOT:
          return Strings.IsNot;
        case StringOperator.DOES_NOT_CONTAIN:
          return Strings.DoesNotContain;
        case StringOperator.DOES_NOT_START_WITH:
          return Strings.DoesNotStartWith;
        case StringOperator.DOES_NOT_END_WITH:
          return Strings.DoesNotEndWith;
      }
      // Unknown operators render as an empty string instead of throwing.
      return string.Empty;
    }

    /// <summary>
    /// Generates and returns a human-readable string representation of this object. 
    /// </summary>
    /// <returns>A human-readable string representation of this object.</returns>
    public override string ToString()
    {
      // Example: a name condition with CONTAINS "tmp" renders as the condition name, the localised
      // "contains" text, then tmp.
      return $"{GetConditionName()} {OperatorToString(Operator)} {Value}";
    }
  }
}
