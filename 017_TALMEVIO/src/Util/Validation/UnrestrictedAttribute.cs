using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    /// <summary>
    /// This attribute is purely documentation, describing that we have made the decision to
    /// say that any value is allowed for this property.
    /// </summary>
    public class UnrestrictedAttribute : ValidationAttribute
    {
        /// <summary>
        /// The informative value to use as the Reason.
        /// </summary>
        public const string AnyStringAllowed = "Any string value is allowed";

        /// <inheritdoc />
        public UnrestrictedAttribute(string reason) => Reason = reason;

        /// <summary>
        /// A description of why we are allowing any value.
        /// </summary>
        public string Reason { get; }

        /// <inheritdoc />
        public override bool IsValid(object? value) => true;
    }
}
