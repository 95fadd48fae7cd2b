namespace TALMEVIO.LPR.Commands
{
    /// <summary>
    /// Command data/operations for "Receive a printer job" command
    /// </summary>
    public class ReceivePrinterJob : Command
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="queue_">Queue to receive the job.</param>
        public ReceivePrinterJob(string queue_)
            : base(CommandType.ReceivePrinterJob, queue_)
        {
        }
    }
}
