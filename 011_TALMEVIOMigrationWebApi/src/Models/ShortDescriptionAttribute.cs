/*
 * Attribute holding a fixed short text, which EnumUtils' short-description helpers read.
 */
using System;

namespace TALMEVIO.Migration.WebApi.Models
{
    public class ShortDescriptionAttribute : Attribute
    {
        public ShortDescriptionAttribute(string shortDescr)
        {
            ShortDescription = shortDescr;
        }

        public string ShortDescription { get; }
    }
}
