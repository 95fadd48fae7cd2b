using System;

namespace TALMEVIO.LPR
{
    /// <summary>
    /// Raised when the remote end closes the connection.
    /// </summary>
    public class LPRSocketClosedException : LPRException
    {
        public LPRSocketClosedException(string message_) : base(message_) { }
    }
}
