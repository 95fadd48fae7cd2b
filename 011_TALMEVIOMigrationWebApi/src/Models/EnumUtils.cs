/*
 * Converts enum values to and from strings, either by member name or by matching custom attributes
 * that reflection reads from the enum's fields. The parse helpers fall back to a caller-supplied
 * default when nothing matches. The lookup helpers fall back to the member's own name. Matching in
 * ParseOrDefault with an attribute type, and in GetAttribute, compares the attribute's ToString
 * output, so it only suits attribute types whose ToString yields the intended text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models
{
    public static class EnumUtils
    {
        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric strings, so "5" parses
        /// even when no member has that value.
        /// </summary>
        public static TEnum ParseOrDefault<TEnum>(string stringValue, TEnum defaultValue)
            where TEnum : struct
        {
            return Enum.TryParse<TEnum>(stringValue, out var result)
                ? result
                : defaultValue;
        }

        /// <summary>
        /// Scans members in Enum.GetValues order and returns the first one that has an attribute of
        /// attributeType whose ToString equals stringValue exactly. Inherited attributes are
        /// ignored because inherit is false.
        /// </summary>
        public static TEnum ParseOrDefault<TEnum>(string stringValue, Type attributeType, TEnum defaultValue)
            where TEnum : struct
        {
            foreach (var enumItem in Enum.GetValues(typeof(TEnum)))
            {
                var fi = enumItem.GetType().GetField(enumItem.ToString());

                var attributes =
                    fi.GetCustomAttributes(attributeType,
                        false);

                if (attributes.Any(attribute => attribute.ToString() == stringValue))
                {
                    // Round-trips through the member name to turn the boxed value into a typed
                    // TEnum.
                    return Enum.TryParse<TEnum>(enumItem.ToString(), out var result)
                        ? result
                        : defaultValue;
                }
            }
            return defaultValue;
        }

        public static TEnum ParseOrDefaultUsingEnumMember<TEnum>(string stringValue, TEnum defaultValue)
            where TEnum : struct
        {
            // Null or empty input returns the default without any reflection.
            if (string.IsNullOrEmpty(stringValue))
            {
                return defaultValue;
            }

            // Member names (case-sensitive) and numeric strings are tried first, so the EnumMember
            // scan runs only when neither matches.
            if (Enum.TryParse<TEnum>(stringValue, out var enumValue))
            {
                return enumValue;
            }

            var attributeType = typeof(EnumMemberAttribute);

            foreach (var enumItem in Enum.GetValues(typeof(TEnum)))
            {
                var fi = enumItem.GetType().GetField(enumItem.ToString());

                var attributes =
                    fi.GetCustomAttributes(attributeType,
                        false).OfType<EnumMemberAttribute>();

                // EnumMember values are compared ignoring case, so "on-hold" matches
                // [EnumMember(Value = "On-Hold")]. Members without EnumMember can only be reached
                // by the name parse above.
                if (attributes.Any(attr => stringValue.Equals(attr.Value, StringComparison.OrdinalIgnoreCase)))
                {
                    return Enum.TryParse<TEnum>(enumItem.ToString(), out var result)
                        ? result
                        : defaultValue;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the ToString of an attribute of attributeType on the member, or the member name
        /// when it has none.
        /// </summary>
        public static string GetAttribute<TEnum>(Type attributeType, TEnum value)
        {
            var fi = value.GetType().GetField(value.ToString());

            var attributes =
                fi.GetCustomAttributes(attributeType,
                    false);

            // The body returns on the first pass, so only the first attribute found counts.
            foreach (var attribute in attributes)
            {
                return attribute.ToString();
            }

            return value.ToString();
        }

        /// <summary>
        /// Uses the first DescriptionAttribute text. A missing attribute or a null Description
        /// falls back to the member name.
        /// </summary>
        public static string GetDescription<TEnum>(TEnum value)
            => value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>()
                .FirstOrDefault()
                ?.Description
            ?? value.ToString();

        /// <summary>
        /// Gets the short description (if any) attached to the <paramref name="value"/> enumeration.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <returns>The short description or the enum value ToString method if there is no description.</returns>
        public static string GetShortDescription<TEnum>(TEnum value)
            => value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(ShortDescriptionAttribute), false)
                .OfType<ShortDescriptionAttribute>()
                .FirstOrDefault()
                ?.ShortDescription
               ?? value.ToString();


        /// <summary>
        /// Gets the short description attached to the <paramref name="value"/> enumerator if one exists.
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="value"></param>
        /// <param name="descr"></param>
        /// <returns>True if the <paramref name="descr"/> was successfully retrieved, false if no short description exists.</returns>
        public static bool TryGetShortDescription<TEnum>(TEnum value, out string descr)
        {
            // Unlike GetShortDescription, there is no fallback to the name. descr stays null when
            // there is no ShortDescriptionAttribute or its text is null, and the return value
            // reflects that.
            descr = value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(ShortDescriptionAttribute), false)
                .OfType<ShortDescriptionAttribute>()
                .FirstOrDefault()
                ?.ShortDescription;
            return descr != null;
        }
    }
}
