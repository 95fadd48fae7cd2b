using System;

namespace TALMEVIO.Migration.WebApi.Models
{
    /// <summary>
    /// Instructs tools that interact with the REST API to attempt to generate sample column items (including empty items) for requests that are designed
    /// around inserting/updating system content from CSV.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CsvSampleAttribute : Attribute
    {
    }
}
