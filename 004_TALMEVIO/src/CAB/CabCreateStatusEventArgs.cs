namespace TALMEVIO.CAB
{
    using System;

    /// <summary>
    /// Contains information about the status of the compression of a CAB
    /// </summary>
    public class CabCreateStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the path of the CAB file being created
        /// </summary>
        public string CabFile { get; set; }

        /// <summary>
        /// Gets or sets the path to the directory whose contents are being compressed
        /// </summary>
        public string SourceDirectory { get; set; }

        /// <summary>
        /// Gets or sets the total number of files in the CAB to be compressed
        /// </summary>
        public int TotalFiles { get; set; }

        /// <summary>
        /// Gets or sets the number of files already compressed
        /// </summary>
        public int FilesProcessed { get; set; }

        /// <summary>
        /// Gets or sets the relative path to the file being now compressed
        /// </summary>
        public string CurrentFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the status at which the current file compression is at
        /// </summary>
        public FileCompressStatus CurrentFileStatus { get; set; }
    }
}
