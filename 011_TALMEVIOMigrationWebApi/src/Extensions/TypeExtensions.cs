/*
 * Reflection helpers that test a property for an attribute of a given type and list a type's
 * public properties that carry it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TALMEVIO.Migration.WebApi.Extensions
{
    public static class TypeExtensions
    {
        public static bool HasCustomAttribute(this PropertyInfo property, Type attrType) =>
            property.GetCustomAttribute(attrType) != null;

        public static IEnumerable<PropertyInfo> GetPropertiesWithCustomAttribute(this Type type, Type attrType) =>
            type.GetProperties().Where(p => p.HasCustomAttribute(attrType));
    }
}
