using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using System;
using System.Collections.Generic;
using System.IO;

namespace TALMEVIO.Policy.Enforcer
{
    using PDL;
    /// <summary>
    /// Performs no enforcement, simply copies and outputs the file.
    /// </summary>
    /// <remarks>
    /// Users can use the SimpleCopyEnforcer in cases where the PDL file type is unrecognized. In the event the file
    /// is genuinely of an unsupported PDL file type (i.e. unknown PCL command), enforcement processing will be skipped
    /// and a copy of the job will be sent to the job output path.
    /// </remarks>
    public class SimpleCopyEnforcer : IEnforcer
    {
        /// <summary>
        /// Performs a file copy since there are no enforcement commands applicable to this PDLMetadata type (unsupported file type)
        /// </summary>
        /// <param name="infile_">File to be enforced</param>
        /// <param name="output_">Output path for the processed file</param>
        /// <param name="options_">Enforcement options telling what to do with the file</param>
        /// <param name="commands_">Enforcement commands to execute on the file</param>
        public void Enforce(TALMEVIO.PDL.PDLMetadata infile_, string output_, EnforcementOption options_, List<BaseCommand> commands_)
        {
            // The options and commands are not used here; the job is copied as is.
            Log.Trace(() => $"Performing simple file copy from {infile_.FilePath} to {output_}");
            // Overwrites an existing output file.
            System.IO.File.Copy(infile_.FilePath, output_, true);
        }
        
        /// <summary>
        /// Used to specify if the enforcer will process a job that has no associated commands.
        /// </summary>
        /// <returns>Boolean flag indicating if no commands should be processed for the job being enforced.</returns>
        /// <remarks>This function should return false in most situations because leaving out commands may result in a 
        /// output job that still needs to be enforced.</remarks>
        public bool NeedsCommands()
        { 
            // Returning false means the copy also runs for jobs with no commands.
            return false;
        }
    }
}
