using System;
using System.Collections.Generic;
using System.Reflection;

namespace TALMEVIO.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The public instance properties of the type by name, matched ignoring case, in
        /// declaration order.
        /// </summary>
        public static IReadOnlyDictionary<string, PropertyInfo> GetPropertyDictionary(this Type type_)
        {
            Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type_.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers have no name to match a key; a hiding property in a derived type
                // comes first and wins.
                if (property.GetIndexParameters().Length == 0)
                {
                    properties.TryAdd(property.Name, property);
                }
            }
            return properties;
        }
    }
}
