using System;
using System.Collections.Generic;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Enforcer.Commands;

namespace TALMEVIO.Policy.Enforcer
{
    /// <summary>
    /// Enforcement options
    /// </summary>
    [Flags]
    public enum EnforcementOption
    {
        /// <summary>
        /// No options
        /// </summary>
        None = 0,
        /// <summary>
        /// Print on both sides of the page
        /// </summary>
        Duplex = 1 << 1,
        /// <summary>
        /// Print in black only
        /// </summary>
        Monochrome = 1 << 2,
        /// <summary>
        /// Print in draft mode
        /// </summary>
        Economode = 1 << 3,
        // Names the service uses for the same options
        PrintAsDuplex = Duplex,
        PrintAsMonochrome = Monochrome,
        PrintAsEconomode = Economode
    }
    
    /// <summary>
    /// Base interface all PDL type enforcers must implement
    /// </summary>
    public interface IEnforcer
    {
        /// <summary>
        /// Enforce the options provided in <paramref name="options_"/> on the job
        /// contained in <paramref name="infile_"/>, writing the resulting file to
        /// <paramref name="output_"/>.  
        /// 
        /// Which options can be enforced depends on the information available
        /// in the job.
        /// </summary>
        /// <param name="infile_">Path to the file for evaluation and modification</param>
        /// <param name="output_">Path to the file to write modifications</param>
        /// <param name="options_">The enforcement options to apply to this job, if possible</param>
        /// <param name="commands_">Commands to apply to the job, depending on the job type</param>
        void Enforce(TALMEVIO.PDL.PDLMetadata infile_,
        String output_,
        EnforcementOption options_,
        List<BaseCommand> commands_);

        /// <summary>
        /// Indicates whether the enforcer uses commands
        /// </summary>
        /// <returns>true iff enforcer uses commands</returns>
        bool NeedsCommands();
    }
}
