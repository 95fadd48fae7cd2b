/*
 * Validation attribute that rejects strings containing any listed character. Its message comes
 * from the Localization resources and is formatted with the field name and the comma-joined
 * characters.
 */
using System.Globalization;

using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.PersonalPrint.Service.Validation
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class BlackListAttribute : CustomResourceValidationAttribute
    {
        public IEnumerable<char> BlackList { get; }
        
        /// <summary>
        /// The params array is copied into a new list, so later changes to the caller's array do
        /// not affect validation.
        /// </summary>
        public BlackListAttribute(params char[] blackList) : base(nameof(Resources.Localization.ValidationErrorMessageBlackList))
        {
            BlackList = new List<char>(blackList);
        }
        
        /// <summary>
        /// With the list '&lt;', '&gt;', the value "a&lt;b" fails as soon as '&lt;' is found, while
        /// "" passes because it contains neither character.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value is string s)
            {
                foreach (var character in BlackList)
                {
                    if (s.Contains(character)) 
                        return false;
                }
            }
            else if (value != null)
            {
                // Only non-string values reach this throw; a null value is accepted. Combine with
                // Required to reject null.
                throw new ArgumentException("value must be of type string", nameof(value));
            }
        
            return true;
        }

        public override string FormatErrorMessage(string name)
        {
            // Placeholder {0} receives the field name and {1} the joined list, for example "<, >".
            // If DefaultThreadCurrentUICulture is null, string.Format falls back to the current
            // culture.
            return string.Format(CultureInfo.DefaultThreadCurrentUICulture, ErrorMessageString, name, string.Join(", ", BlackList));
        }
    }
}
