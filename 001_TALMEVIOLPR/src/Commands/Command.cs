using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.LPR.Commands
{
    /// <summary>
    /// Base class for external connection commands
    /// </summary>
    public class Command
    {
        #region Properties
        /// <summary>
        /// Command type
        /// </summary>
        public CommandType CommandType { get; private set; }

        /// <summary>
        /// Printer name / queue name
        /// </summary>
        public string Queue { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="commandType_">Command type</param>
        /// <param name="queue_">Queue name</param>
        protected Command(CommandType commandType_, string queue_)
        {
            CommandType = commandType_;
            Queue = queue_;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets any operands as a single string.
        /// </summary>
        /// <returns>Empty string if no operands. Otherwise, each operand, if multiple, should be
        /// space-separated.</returns>
        public virtual string GetOperands()
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Writes the command to the specified stream.
        /// </summary>
        /// <param name="str_"></param>
        /// <param name="enc_"></param>
        public async Task Write(Stream str_, Encoding enc_)
        {
            // The command code goes out as one raw byte ahead of the text, so every CommandType
            // value must fit in a byte. The cast keeps only the low 8 bits.
            str_.WriteByte((byte) CommandType);
            
            var sb = new StringBuilder();
            // The line is the queue, then one space and the operands only when there are any, then
            // a newline. Example: queue "lp" with operands "bob 12" gives "lp bob 12\n".
            sb.Append(Queue);
            var operands = GetOperands();
            if (!string.IsNullOrEmpty(operands))
            {
                sb.Append(' ').Append(operands);
            }

            // The line ends with LF alone, with no CR. The server in this codebase looks for '\n'
            // to find the end of the command.
            sb.Append('\n');

            var buffer = enc_.GetBytes(sb.ToString());
            // The command byte is written synchronously before this asynchronous write, so both
            // reach the stream in order.
            await str_.WriteAsync(buffer);
        }
        #endregion
    }

    /// <summary>
    /// Command data/operations for "Print any waiting jobs" command
    /// </summary>
    public class PrintAnyWaitingJobs : Command
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue_">Queue on which to print.</param>
        public PrintAnyWaitingJobs(string queue_)
            : base(CommandType.PrintAnyWaitingJobs, queue_)
        {
        }
    }

    /// <summary>
    /// Command data/operations for "Remove jobs" command
    /// </summary>
    public class RemoveJobs : Command
    {
        #region Properties
        /// <summary>
        /// User requesting removal
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Empty for all jobs. Otherwise, contains a single item or multiple items of space-
        /// separated job IDs.
        /// </summary>
        public List<string> IDs { get; private set; } = new();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue_">Queue name</param>
        /// <param name="user_">User requestion the removal.</param>
        public RemoveJobs(string queue_, string user_)
            : base(CommandType.RemoveJobs, queue_)
        {
            User = user_;
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        public override string GetOperands()
        {
            // The user always comes first. No IDs means all of that user's jobs. Example: User
            // "bob" with IDs ["12","13"] gives "bob 12 13".
            return IDs.Count == 0
                ? User
                : $"{User} {string.Join(' ', IDs)}";
        }
        #endregion
    }

    /// <summary>
    /// Command data/operations for "Send queue state - Long" command
    /// </summary>
    public class SendQueueStateLong : Command
    {
        #region Properties
        /// <summary>
        /// List of job IDs - If empty, then all jobs are listed.
        /// </summary>
        public List<string> IDs { get; private set; } = new();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue_">Queue name</param>
        public SendQueueStateLong(string queue_)
            : base(CommandType.SendQueueStateLong, queue_)
        {
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        public override string GetOperands()
        {
            // An empty list gives an empty string, so Write adds no trailing space. Example:
            // ["5","7"] gives "5 7".
            return IDs.Count == 0 ? string.Empty : string.Join(' ', IDs);
        }
        #endregion
    }

    /// <summary>
    /// Command data/operations for "Send queue state - Short" command
    /// </summary>
    public class SendQueueStateShort : Command
    {
        #region Properties
        /// <summary>
        /// List of job IDs - If empty, then all jobs are listed.
        /// </summary>
        public List<string> IDs { get; private set; } = new();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue_">Queue name</param>
        public SendQueueStateShort(string queue_)
            : base(CommandType.SendQueueStateShort, queue_)
        {
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        public override string GetOperands()
        {
            // This behaves the same as the long form. An empty list asks for every job.
            return IDs.Count == 0 ? string.Empty : string.Join(' ', IDs);
        }
        #endregion
    }
}
