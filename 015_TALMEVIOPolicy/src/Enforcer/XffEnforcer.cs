using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using System;
using System.Collections.Generic;

namespace TALMEVIO.Policy.Enforcer
{
    using TALMEVIO.PDL;
    /// <summary>
    /// Class to support enforcing on XFF files.
    /// <br></br>
    /// </summary>
    public class XffEnforcer : IEnforcer
    {
        /// <summary>
        /// The main API method to use when performing enforcement operations on an XFF file.
        /// </summary>
        /// <param name="infile_">Generic PDLMetadata object describing the file to be enforced.</param>
        /// <param name="output_">Output path for the enforced output file</param>
        /// <param name="options_">The set of enforcement options to perform</param>
        /// <param name="commands_">EnforcementCommand objects</param>
        public void Enforce(TALMEVIO.PDL.PDLMetadata infile_, string output_, EnforcementOption options_, List<BaseCommand> commands_)
        {
            // Only the option flags are applied; the commands list is not read here.
            var xffFile = new XffFile(infile_.FilePath);
            // Each flag is checked separately, so any combination of the three settings can be
            // applied before one save.
            if(options_.HasFlag(EnforcementOption.Monochrome))
            {
                xffFile.EnforceMonochrome();
            }
            if(options_.HasFlag(EnforcementOption.Duplex))
            {
                xffFile.EnforceDuplex();
            }
            if (options_.HasFlag(EnforcementOption.Economode))
            {
                xffFile.EnforceEconomode();
            }
            xffFile.Save(output_);
        }

        /// <summary>
        /// Used to specify if the enforcer will process a job that has no associated commands.
        /// </summary>
        /// <returns>Boolean flag indicating if no commands should be processed for the job being enforced.</returns>
        /// <remarks>This function should return false in most situations because leaving out commands may result in a 
        /// output job that still needs to be enforced.</remarks>
        public bool NeedsCommands()
        { 
            return false;
        }
    }
}
