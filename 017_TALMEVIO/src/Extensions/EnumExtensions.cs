using System;
using System.ComponentModel;
using System.Reflection;

namespace TALMEVIO.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the member's [Description] attribute, or the member name when it has none
        /// (or the number when the value names no member).
        /// </summary>
        public static string GetDescriptionAttribute(this Enum value_)
        {
            string name = value_.ToString();
            FieldInfo? field = value_.GetType().GetField(name);
            DescriptionAttribute? description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : name;
        }
    }
}
