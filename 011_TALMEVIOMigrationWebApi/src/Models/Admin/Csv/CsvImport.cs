/*
 * Turns a parsed CSV upload, a header row plus rows of strings, into a list of TObject instances.
 * Each header passes through CsvField.RemoveHeaderAnnotations and is matched against the
 * header-to-property pairs CsvField supplies for TObject. Unknown headers go to the callback and
 * are ignored, and a missing required header aborts the import. Each remaining row creates one
 * object whose mapped properties are set from the cell text.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    public class CsvImport
    {
        public string[] Fields { get; set; }
        public string[][] Values { get; set; }

        public List<TObject> GetObjects<TObject> (Action<string> onInvalidField = null) where TObject : class, new()
        {
            if (Fields == null || Fields.Length == 0)
                throw new CsvImportException("No CSV fields specified");

            if (Values == null || Values.Length == 0)
                throw new CsvImportException("No CSV values specified");

            var props = CsvField.GetCsvTemplateFieldsAndProperties<TObject>();
            // Starts with every header flagged IsRequiredForImport; each one found in Fields is
            // removed, so whatever remains was never supplied.
            var requiredFields = new HashSet<string> (
                from f in props where f.Item1.IsRequiredForImport select f.Item1.Header
            );
            // ToDictionary throws if two template fields share a header.
            var headerToPropertyMap = props.ToDictionary (f => f.Item1.Header, f => f.Item2);

            // This list stays aligned with Fields by position, with null marking a skipped column,
            // so row cells can be indexed by the same i.
            var fieldProperties = new List<PropertyInfo>();

            foreach (var fieldInput in Fields)
            {
                var field = CsvField.RemoveHeaderAnnotations(fieldInput);

                // The template's instruction column becomes a null placeholder instead of being
                // reported as invalid.
                if (field == "Do not change any of these headers")
                {
                    fieldProperties.Add(null);
                    continue;
                }

                PropertyInfo prop;

                if (headerToPropertyMap.TryGetValue(field, out prop))
                {
                    requiredFields.Remove(field);
                    fieldProperties.Add(prop);
                }
                else
                {
                    onInvalidField?.Invoke(field);
                    fieldProperties.Add(null);
                }
            }

            if (requiredFields.Count > 0)
            {
                var requiredFieldString = string.Join(", ", requiredFields);
                throw new CsvImportException($"Missing required csv fields: {requiredFieldString}");
            }

            var result = new List<TObject>();
            // Nullable properties convert through their underlying type, so an int? column is
            // parsed as int.
            var underlyingFieldTypes = fieldProperties.Select(p =>
            {
                if (p == null)
                    return null;

                var underlyingType = Nullable.GetUnderlyingType(p.PropertyType);

                return underlyingType ?? p.PropertyType;
            }).ToList();

            int index = 0;
            foreach (var values in Values)
            {
                // Rows with the sample marker in any cell are skipped without advancing index, so
                // the line numbers in errors count only data rows.
                if (values.Contains("You can delete this sample row"))
                    continue;
                
                ++index;
                // Example: with 4 headers, a row of 3 cells throws; short rows are not padded.
                if (values.Length != Fields.Length)
                    throw new CsvImportException($"Number of values for line {index} does not match number of fields");

                var entry = new TObject();
                result.Add(entry);

                for (int i = 0; i < values.Length; ++i)
                {
                    if (fieldProperties[i] == null)
                        continue;

                    var value = values[i];
                    var prop = fieldProperties[i];

                    if (prop != null)
                    {
                        // Empty cells become null for reference and nullable types, and the
                        // default value, such as 0 or false, for plain value types.
                        if (string.IsNullOrEmpty(value))
                        {
                            if (!prop.PropertyType.IsValueType || Nullable.GetUnderlyingType(prop.PropertyType) != null)
                                prop.SetValue(entry, null);
                            else 
                                prop.SetValue(entry, Activator.CreateInstance(prop.PropertyType));
                        }
                        else
                        {
                            // Enum.Parse is case-sensitive and also accepts numeric text;
                            // Convert.ChangeType follows the current culture and throws on text it
                            // cannot convert.
                            if (underlyingFieldTypes[i].IsEnum)
                                prop.SetValue(entry, Enum.Parse(underlyingFieldTypes[i], value));
                            else
                                prop.SetValue(entry, Convert.ChangeType(value, underlyingFieldTypes[i]));
                        }
                    }
                }
            }

            return result;
        }
    }
}
