/*
 * Describes the columns of a CSV template by reading CsvFieldAttribute from a type's properties.
 * It also adds and removes the " (Optional)" suffix on header text.
 * GetCsvTemplateFieldsAndProperties is the single reflection pass, and the other lookup overloads
 * delegate to it. Each enumeration repeats the reflection and builds new CsvField objects, because
 * the results come from a lazy iterator. AddHeaderAnnotations and RemoveHeaderAnnotations are
 * inverses: a header written with the suffix reads back as the bare header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    // AS CAREFUL AS YOU EDIT THESE - BOTH CLIENT AND SERVER USE THESE CONSTANTS
    public class CsvField
    {
        public const string DoNotChangeHeaderText = "Do not change any of these headers";
        public const string DeleteSampleRow = "You can delete this sample row";
        public const string OptionalHeaderText = " (Optional)";

        public bool IsRequiredForExport { get; set; } = false;

        public bool IsRequiredForImport { get; set; } = false;

        public bool IsIncludedByDefault { get; set; } = false;

        public CsvField(){}

        /// <summary>
        /// Copies the four settings from the attribute. A null attribute throws
        /// ArgumentNullException rather than yielding an empty field.
        /// </summary>
        public CsvField(CsvFieldAttribute attr)
        {
            if (attr == null)
            {
                throw new ArgumentNullException(nameof(attr));
            }

            this.Header = attr.Header;
            this.IsRequiredForExport = attr.IsRequiredForExport;
            this.IsRequiredForImport = attr.IsRequiredForImport;
            this.IsIncludedByDefault = attr.IsIncludedByDefault;
        }

        public string Header { get; set; }

        public static IEnumerable<CsvField> GetCsvTemplateFields<TObject>() => GetCsvTemplateFields(typeof(TObject));

        public static IEnumerable<CsvField> GetCsvTemplateFields(Type t) =>
            GetCsvTemplateFieldsAndProperties(t)
                .Select(tuple => tuple.Item1);

        public static IEnumerable<Tuple<CsvField, PropertyInfo>> GetCsvTemplateFieldsAndProperties<TObject>() => GetCsvTemplateFieldsAndProperties(typeof(TObject));

        public static IEnumerable<Tuple<CsvField, PropertyInfo>> GetCsvTemplateFieldsAndProperties(Type t)
        {
            // Public properties that have no CsvFieldAttribute are skipped. Only the first
            // matching attribute on a property is used.
            foreach (var prop in t.GetProperties())
            {
                var attrType = typeof(CsvFieldAttribute);

                var attrs = prop.GetCustomAttributes(attrType, false);
                if (attrs is not { Length: > 0 } || attrs[0] is not CsvFieldAttribute attr)
                {
                    continue;
                }

                yield return Tuple.Create(new CsvField(attr), prop);
            }
        }


        /// <summary>
        /// The header must be a key in fieldsByHeader. A field not required for import gets the
        /// suffix, so "Name" becomes "Name (Optional)", and a required field is returned unchanged.
        /// </summary>
        public static string AddHeaderAnnotations(
            IReadOnlyDictionary<string, CsvField> fieldsByHeader,
            string header)
        {
            var result = header;

            result += fieldsByHeader[header].IsRequiredForImport 
                ? String.Empty
                : OptionalHeaderText;

            return result;
        }

        public static string RemoveHeaderAnnotations(string header)
        {
            var result = header;

            // The suffix is only stripped when the header ends with it, so "Name (Optional)"
            // becomes "Name". Replace then removes every occurrence of the suffix, not only the
            // last one.
            if (result.EndsWith(CsvField.OptionalHeaderText))
            {
                result = result.Replace(CsvField.OptionalHeaderText, "");
            }

            return result;
        }
    }
}
