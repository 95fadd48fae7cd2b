/*
 * Turns any value into a string and accepts it when Uri.CheckHostName recognises it as a host;
 * null and empty values pass.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class UriHostAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var hostname = value?.ToString();

            if (string.IsNullOrEmpty(hostname))
            {
                return true;
            }

            return Uri.CheckHostName(hostname) != UriHostNameType.Unknown;
        }
    }
}
