using System;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Rules.Conditions
{
  /// <summary>
  /// Abstract base class for a condition that checks multiple values against a single defined value to determine whether or not the condition is met. Derived classes do not have to override the single-value GetValueToCheck method.
  /// </summary>
  public abstract class MultiValueStringCondition : StringCondition
  {
    //////////////////////
    /// Private member ///
    //////////////////////

    private delegate bool TestSingleValue(string value_);

    //////////////////////
    /// Public members ///
    //////////////////////

    /// <summary>
    /// Retrieves a List with string values from the given job metadata to validate against this condition.
    /// </summary>
    /// <param name="job">The job metadata object to retrieve string values from.</param>
    /// <returns>A List with string values from the given job metadata to check.</returns>
    public abstract List<string> GetValuesToCheck(IJobMetadata job);

    /// <summary>
    /// Retrieves an empty string. Since this is a multi-value condition, please look at the GetValuesToCheck method.
    /// </summary>
    /// <param name="job">The job metadata object to retrieve the string value from.</param>
    /// <returns>An empty string.</returns>
    public override string GetValueToCheck(IJobMetadata job)
    {
      // Placeholder only: ShouldApply is overridden below and reads GetValuesToCheck, so this
      // value is not used by the shown evaluation.
      return string.Empty;
    }

    /// <summary>
    /// Retrieves whether or not the provided job metadata meets the required condition. The condition is met when evaluated against the List of string values to retrieve from the job metadata via <see cref="GetValuesToCheck"/>. 
    /// </summary>
    /// <param name="job">The IJobMetadata-derived instance to check.</param>
    /// <returns>True if the job should have the policy set represented by this condition applied to it, false otherwise.</returns>
    public override bool ShouldApply(IJobMetadata job)
    {
      // A null list is treated the same as an empty one.
      List<string> valToCheck = GetValuesToCheck(job);
      if (valToCheck == null || valToCheck.Count == 0)
      {
        // With no values, a negative operator holds for every member of the empty set, and a
        // positive operator has nothing to match.
        switch (Operator)
        {
          case StringOperator.DOES_NOT_CONTAIN:
          case StringOperator.DOES_NOT_END_WITH:
          case StringOperator.DOES_NOT_START_WITH:
          case StringOperator.IS_NOT:
            // Logically it must be true that the file being examined has none of the given string - Allow rule to apply
            return true;
        }
        return false;
      }

      // Otherwise we need to do an aggregate test
      TestSingleValue test = null;
      // Negative operators must hold for every value, while positive operators need only one
      // match.
      bool isAggregateTest = false;
      switch (Operator)
      {
        case StringOperator.STARTS_WITH:
          // All comparisons ignore case and use ordinal rules, matching the single-value
          // StringCondition.
          test = val => val.StartsWith(Value, StringComparison.OrdinalIgnoreCase);
          break;
        case StringOperator.CONTAINS:
          test = val => val.Contains(Value, StringComparison.OrdinalIgnoreCase);
          break;
        case StringOperator.ENDS_WITH:
          test = val => val.EndsWith(Value, StringComparison.OrdinalIgnoreCase);
          break;
        case StringOperator.IS:
          test = val => val.Equals(Value, StringComparison.OrdinalIgnoreCase);
          break;
        case StringOperator.IS_NOT:
          test = val => !val.Equals(Value, StringComparison.OrdinalIgnoreCase);
          isAggregateTest = true;
          break;
        case StringOperator.DOES_NOT_CONTAIN:
          test = val => val.IndexOf(Value, StringComparison.OrdinalIgnoreCase) < 0;
          isAggregateTest = true;
          break;
        case StringOperator.DOES_NOT_START_WITH:
          test = val => !val.StartsWith(Value, StringComparison.OrdinalIgnoreCase);
          isAggregateTest = true;
          break;
        case StringOperator.DOES_NOT_END_WITH:
          test = val => !val.EndsWith(Value, StringComparison.OrdinalIgnoreCase);
          isAggregateTest = true;
          break;
      }

      // An unrecognised operator leaves no test, so the condition does not apply.
      if (test == null)
      {
        return false;
      }

      // Example with IS_NOT "a" and values {"b","A"}: "A" equals "a" ignoring case, so the result
      // is false.
      if (isAggregateTest)
      {
        // We can only return true if all values pass the test
        foreach (string val in valToCheck)
        {
          if (!test(val))
          {
            return false;
          }
        }
        return true;
      }
      else
      {
        // We simply need to find the first one that returns true
        foreach (string val in valToCheck)
        {
          // Example with CONTAINS "x" and values {"abc","box"}: the second value matches, so the
          // result is true.
          if (test(val))
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Initializes a new instance in the default state.
    /// </summary>
    protected MultiValueStringCondition() : base()
    {
      // Default state.
    }
  }
}
