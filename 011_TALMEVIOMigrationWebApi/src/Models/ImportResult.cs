using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models
{
    /// <summary>
    /// The three counts come per record; Warnings and Errors may be null as nothing sets them here.
    /// </summary>
    public class ImportResult
    {
        /// <summary>
        /// The number of records that are net-new to the database.
        /// </summary>
        public int NewRecordCount { get; set; }

        /// <summary>
        /// The number of entities that were updated. 
        /// </summary>
        public int UpdatedRecordCount { get; set; }

        /// <summary>
        /// The number of failed rows processed as part of this import operation.  If there were any, more specific information
        /// may be found in the <see cref="Errors"/> collection.
        /// </summary>
        public int FailedRecordCount { get; set; }

        /// <summary>
        /// Warnings that occurred as part of the import process.  For example, a reference to a child record that could not be found.
        /// </summary>
        public ICollection<string> Warnings { get; set; }

        /// <summary>
        /// General errors that occurred as part of the import process.  For example, a record that could not be created because field validation failed.
        /// </summary>
        public ICollection<string> Errors { get; set; }
    }
}
