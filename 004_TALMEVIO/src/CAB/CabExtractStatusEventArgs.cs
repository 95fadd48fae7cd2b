/*
 * Carries a snapshot of one extraction's progress, which CabExtractor raises each time an entry's
 * status changes.
 */
using System;

namespace TALMEVIO.CAB
{
    /// <summary>
    /// <para>Event args for <see cref="CabExtractor"/> events.</para>
    /// </summary>
    public class CabExtractStatusEventArgs : EventArgs
    {
        public string CabFile { get; set; }

        public string DestinationDirectory { get; set; }

        public int TotalFilesInCab { get; set; }

        /// <summary>
        /// Includes skipped entries. For Skipping and ExtractionComplete it also includes the
        /// current entry.
        /// </summary>
        public int FilesProcessed { get; set; }

        public string CurrentFile { get; set; }

        public FileExtractStatus CurrentFileStatus { get; set; }
    }
}
