using System;

namespace TALMEVIO.Gateway.API.Models
{
    /// <summary>
    /// Marks a property whose values compare without regard to case.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CaseInsensitiveAttribute : Attribute
    {
    }
}
