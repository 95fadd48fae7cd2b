using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.LPR.Commands.Job
{
    /// <summary>
    /// Base class for the sub-commands sent while a job is being received
    /// </summary>
    public abstract class JobSubCommand
    {
        #region Properties
        /// <summary>
        /// Job sub-command type
        /// </summary>
        public JobSubCommandType SubCommandType { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="type_">Job sub-command type</param>
        protected JobSubCommand(JobSubCommandType type_)
        {
            SubCommandType = type_;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets any operands as a single string.
        /// </summary>
        /// <returns>Empty string if no operands. Otherwise, each operand, if multiple, should be
        /// space-separated.</returns>
        public abstract string GetOperands();

        /// <summary>
        /// Sets the properties of this sub-command from its received operands.
        /// </summary>
        /// <param name="operands_">The text following the type byte, without the newline.</param>
        public abstract void ParseOperands(string operands_);

        /// <summary>
        /// Writes the sub-command to the specified stream.
        /// </summary>
        /// <param name="str_"></param>
        /// <param name="enc_"></param>
        public async Task Write(Stream str_, Encoding enc_)
        {
            str_.WriteByte((byte) SubCommandType);

            var sb = new StringBuilder();
            sb.Append(GetOperands());
            sb.Append('\n');

            var buffer = enc_.GetBytes(sb.ToString());
            await str_.WriteAsync(buffer);
        }
        #endregion
    }
}
