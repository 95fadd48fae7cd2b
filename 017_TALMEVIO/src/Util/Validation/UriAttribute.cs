/*
 * Accepts null and Uri objects, rejects other non-string types, and checks strings with
 * UriValidation.IsValidUri, which also allows relative URIs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class UriAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value is null)
            {
                return true;
            }

            if (value is Uri)
            {
                return true;
            }

            // Numbers and other objects fail here.
            if (value is not string uri)
            {
                return false;
            }

            return UriValidation.IsValidUri(uri);
        }
    }
}
