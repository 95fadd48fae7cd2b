namespace TALMEVIO.IO
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines an interface for reading text from a stream.
    /// </summary>
    public interface ISpecializedStreamReader : IAsyncDisposable
    {
        /// <summary>
        /// Gets the underlying stream the reader is reading from
        /// </summary>
        Stream InnerStream { get; }

        /// <summary>
        /// Reads a line from the stream asynchronously.
        ///
        /// A line is defined as a sequence of characters followed by
        /// a carriage return ('\r'), a line feed ('\n'), or a carriage return
        /// immediately followed by a line feed.
        /// </summary>
        /// <param name="cancellationToken">
        /// A cancellation token to observe while waiting for the task to complete.
        /// </param>
        /// <returns>
        /// A task that represents the asynchronous read operation. The value of the TResult parameter
        /// contains the next line from the stream, or is a null reference if the end of the stream has been reached.
        /// </returns>
        Task<string> ReadLineAsync(CancellationToken cancellationToken = default);
    }
}
