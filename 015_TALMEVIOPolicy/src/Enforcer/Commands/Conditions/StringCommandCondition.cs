/*
 * Shared string matching for conditions. A subclass supplies the job value and a display name, and
 * ShouldApply compares that value with Value using one of ten tests; each negative test is the
 * inverse of a positive one. Comparisons ignore case, using ordinal comparison for plain text and
 * RegexOptions.IgnoreCase for patterns.
 */
using System;
using System.Text.RegularExpressions;

namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public abstract class StringCommandCondition : CommandCondition
    {
        public enum StringConditionType
        {
            StartsWith,
            Contains,
            EndsWith,
            Matches,
            Is,

            DoesNotContain,
            DoesNotStartWith,
            DoesNotEndWith,
            DoesNotMatch,
            IsNot
        }

        /// <summary>
        /// An empty Value makes StartsWith, Contains and EndsWith true for any input, and makes Is
        /// true only for an empty input.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Value")]
        public string Value { get; set; }

        [System.Xml.Serialization.XmlAttribute("Condition")]
        public StringConditionType ConditionType { get; set; }

        /// <summary>
        /// Defaults to an Is test against an empty string.
        /// </summary>
        public StringCommandCondition()
        {
            this.Value = String.Empty;
            this.ConditionType = StringConditionType.Is;
        }

        public StringCommandCondition(string value_, StringConditionType condType_)
        {
            this.Value = value_ ?? String.Empty;
            this.ConditionType = condType_;
        }

        public override bool ShouldApply(IJobMetadata meta)
        {
            // A missing job value is compared as an empty string, so IsNot 'x' is true for a job
            // with no value.
            string input = this.GetValueToCheck(meta) ?? String.Empty;
            switch(this.ConditionType)
            {
                case StringConditionType.StartsWith:
                    return (input.StartsWith(this.Value, StringComparison.OrdinalIgnoreCase));

                case StringConditionType.Contains:
                    return (input.Contains(this.Value, StringComparison.OrdinalIgnoreCase));

                case StringConditionType.EndsWith:
                    return (input.EndsWith(this.Value, StringComparison.OrdinalIgnoreCase));

                // Regex.IsMatch searches anywhere in the input unless the pattern is anchored, and
                // an invalid pattern throws ArgumentException on each evaluation.
                case StringConditionType.Matches:
                    return (Regex.IsMatch(input, this.Value, RegexOptions.IgnoreCase));

                case StringConditionType.Is:
                    return (input.Equals(this.Value, StringComparison.OrdinalIgnoreCase));

                // IndexOf below zero means no occurrence, which makes this the inverse of
                // Contains.
                case StringConditionType.DoesNotContain:
                    return (input.IndexOf(this.Value, StringComparison.OrdinalIgnoreCase) < 0);

                case StringConditionType.DoesNotStartWith:
                    return (!input.StartsWith(this.Value, StringComparison.OrdinalIgnoreCase));

                case StringConditionType.DoesNotEndWith:
                    return (!input.EndsWith(this.Value, StringComparison.OrdinalIgnoreCase));

                case StringConditionType.DoesNotMatch:
                    return (!Regex.IsMatch(input, this.Value, RegexOptions.IgnoreCase));

                case StringConditionType.IsNot:
                    return (!input.Equals(this.Value, StringComparison.OrdinalIgnoreCase));

                // Values outside the enum never apply.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Produces text such as "Driver Contains 'PCL'".
        /// </summary>
        public override string ToString()
        {
            return $"{this.GetNameOfValueToCheck()} {GetConditionTypeString(this.ConditionType)} '{this.Value}'";
        }

        /// <summary>
        /// Gives the readable wording used by ToString, e.g. StartsWith becomes "Starts With" and
        /// an undefined value becomes "???".
        /// </summary>
        public static string GetConditionTypeString(StringConditionType type_)
        {
            switch (type_)
            {
                case StringConditionType.StartsWith:
                    return "Starts With";

                case StringConditionType.Contains:
                    return "Contains";

                case StringConditionType.EndsWith:
                    return "Ends With";

                case StringConditionType.Matches:
                    return "Matches";

                case StringConditionType.Is:
                    return "Is";

                case StringConditionType.DoesNotContain:
                    return "Does Not Contain";

                case StringConditionType.DoesNotStartWith:
                    return "Does Not Start With";

                case StringConditionType.DoesNotEndWith:
                    return "Does Not End With";

                case StringConditionType.DoesNotMatch:
                    return "Does Not Match";

                case StringConditionType.IsNot:
                    return "Is Not";

                default:
                    return "???";
            }
        }

        /// <summary>
        /// Subclasses return the job field to test; null is allowed and treated as empty.
        /// </summary>
        public abstract string GetValueToCheck(IJobMetadata meta);

        public abstract string GetNameOfValueToCheck();
    }
}
