/*
 * Builds nested validation results and flattens them. CompositeValidationResult holds child
 * results under a parent message, and CompositeResultsToList turns a tree of them into a flat list
 * with each parent before its children. ValidateObjectAttribute creates the composites that this
 * flattening expects.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public class CompositeValidationResult : ValidationResult
    {
        /// <summary>
        /// Children are kept in insertion order and exposed through Results as a list that callers
        /// can change.
        /// </summary>
        private readonly List<ValidationResult> _results = new();

        public IList<ValidationResult> Results => _results;

        public CompositeValidationResult(string errorMessage) : base(errorMessage)
        {
        }

        public CompositeValidationResult(string errorMessage, IEnumerable<string> memberNames) : base(errorMessage, memberNames)
        {
        }

        protected CompositeValidationResult(ValidationResult validationResult) : base(validationResult)
        {
        }

        public void AddResult(ValidationResult validationResult)
        {
            _results.Add(validationResult);
        }

        public void AddResultRange(IList<ValidationResult> validationResults)
        {
            _results.AddRange(validationResults);
        }
    }

    public static class ValidationResultProcessor
    {
        public static IList<ValidationResult> CompositeResultsToList(this IList<ValidationResult> validationResults)
        {
            var results = new List<ValidationResult>();

            foreach (var validationResult in validationResults)
            {
                // Each composite is replaced by a plain copy of its message and member names, so
                // the output holds no composites; a parent with one failing child yields the
                // parent, then the child.
                if (validationResult is CompositeValidationResult compositeValidationResult)
                {
                    // Add the top-level (parent) validation result.
                    results.Add(new ValidationResult(validationResult.ErrorMessage, validationResult.MemberNames));

                    // Recursively add child composite results by recursively calling this method.
                    var children = compositeValidationResult.Results.CompositeResultsToList();
                    // Recursion follows nesting depth, so grandchildren come right after their own
                    // parent.
                    results.AddRange(children);
                }
                else
                {
                    // This result is not composite so just add it to the list.
                    results.Add(validationResult);
                }
            }

            return results;
        }
    }
}
