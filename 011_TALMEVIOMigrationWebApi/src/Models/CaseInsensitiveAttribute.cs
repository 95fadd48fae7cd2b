/*
 * Marker attribute with no data that can be placed only on properties.
 */
using System;

namespace TALMEVIO.Migration.WebApi.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CaseInsensitiveAttribute : Attribute
    {
    }
}
