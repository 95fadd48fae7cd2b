using System;
using System.Runtime.CompilerServices;

namespace TALMEVIO.Migration.WebApi.Models
{
    /// <summary>
    /// Decorates a serializable class property with information that specifies it is can be represented in a comma separated value (CSV) extract and then
    /// imported back into the system using the same header.<br />
    /// <br />
    /// All properties in a class that are decorated with this attribute must have unique header values per class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CsvFieldAttribute : Attribute
    {
        /// <summary>
        /// Initialize the attribute for a property with the specified column header.
        /// </summary>
        /// <param name="headerName">The column header name string; the property name when omitted.</param>
        /// <param name="isRequiredForImport">Sets <see cref="IsRequiredForImport"/>.</param>
        /// <param name="isRequiredForExport">Sets <see cref="IsRequiredForExport"/>.</param>
        /// <param name="isIncludedByDefault">Sets <see cref="IsIncludedByDefault"/>.</param>
        public CsvFieldAttribute([CallerMemberName] string headerName = null, bool isRequiredForImport = false, bool isRequiredForExport = false, bool isIncludedByDefault = false)
        {
            // Header is the CSV column name and must be unique among the decorated properties of a
            // class.
            Header = headerName;
            IsRequiredForImport = isRequiredForImport;
            IsRequiredForExport = isRequiredForExport;
            IsIncludedByDefault = isIncludedByDefault;
        }

        /// <summary>
        /// Gets the header name.
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// Gets or sets a flag that indicates that the this column is required/must be specified to import this item type.  All columns marked with this value must be included in the CSV file.
        /// </summary>
        public bool IsRequiredForImport { get; set; } = false;

        /// <summary>
        /// Gets or sets a flag that indicates that the this column is required/must be specified to export this item type.  All columns marked with this value must be included in the export response.
        /// </summary>
        public bool IsRequiredForExport { get; set; } = false;

        /// <summary>
        /// Gets or sets a flag that indcates this column is included by default in an export request.  If no columns are specified in an export request, all columns with this flag will be included in the response.
        /// </summary>
        public bool IsIncludedByDefault { get; set; } = false;
    }
}
