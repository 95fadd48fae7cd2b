using TALMEVIO.LPR.Commands.Job;

namespace TALMEVIO.LPR.Commands.Job
{
    /// <summary>
    /// Job command to abort a job
    /// </summary>
    public class AbortJob : JobSubCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AbortJob() : base(JobSubCommandType.AbortJob)
        {
        }

        /// <summary>
        /// Abort carries no operands, so its line has nothing after the code.
        /// </summary>
        public override string GetOperands()
        {
            return string.Empty;
        }

        /// <summary>
        /// There is nothing to parse, so any operand text is ignored.
        /// </summary>
        public override void ParseOperands(string operands_)
        {
        }
    }
}
