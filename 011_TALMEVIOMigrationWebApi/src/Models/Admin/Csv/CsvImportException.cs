using System;

namespace TALMEVIO.Migration.WebApi.Models.Admin.Csv
{
    /// <summary>
    /// Thrown when CSV import data cannot be mapped onto the target objects.
    /// </summary>
    public class CsvImportException : Exception
    {
        public CsvImportException(string message) : base(message)
        {
        }
    }
}
