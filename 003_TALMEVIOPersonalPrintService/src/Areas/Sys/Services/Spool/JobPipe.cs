/*
 * Carries one job's data from a source stream to whoever later copies it out, and lets other code
 * await two milestones: the start of that copy and its end. CopyToAsync completes the connection
 * signal before copying, then completes the drained signal afterwards or faults it with the copy's
 * exception. A pipe built from a file path owns that file: it opens it for exclusive asynchronous
 * reading and deletes it on Dispose. A pipe built from a stream leaves that stream to its caller.
 */
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public sealed class JobPipe : IDisposable
    {
        public ManagedJob Job { get; }
        private readonly Stream _inputStream;
        private readonly string? _file;
        /// <summary>
        /// Completed once CopyToAsync starts; its value is the pipe itself.
        /// </summary>
        private readonly TaskCompletionSource<object> _connectedTcs = new TaskCompletionSource<object>();
        private readonly TaskCompletionSource<object> _drainedTcs= new TaskCompletionSource<object>();

        public JobPipe(ManagedJob job, Stream inputStream)
        {
            Job = job;
            _file = null;
            _inputStream = inputStream;
        }

        public JobPipe(ManagedJob job, string file)
        {
            Job = job;
            _file = file;
            // FileShare.None keeps others from opening the spool file while the pipe holds it;
            // 4096 is the buffer size and true requests asynchronous I/O.
            _inputStream = new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.None, 4096, true);
        }

        public async Task WaitForConnectionAsync(CancellationToken cancellationToken = default)
        {
            // Cancelling cancels the shared completion source, so every later wait on this pipe
            // also sees cancellation unless the copy had already started.
            var registration = cancellationToken.Register(() => _connectedTcs.TrySetCanceled(cancellationToken));
            
            try
            {
                await _connectedTcs.Task;
            }
            finally
            {
                await registration.DisposeAsync();
            }
        }

        public async Task WaitForInputDrainedAsync(CancellationToken cancellationToken = default)
        {
            // As with the connection wait, cancelling here cancels the drained signal for all
            // waiters unless the copy already finished.
            var registration = cancellationToken.Register(() => _drainedTcs.TrySetCanceled(cancellationToken));
            
            try
            {
                await _drainedTcs.Task;
            }
            finally
            {
                await registration.DisposeAsync();
            }
        }

        public async Task CopyToAsync(Stream outputStream, CancellationToken cancellationToken = default)
        {
            // Signalled before copying, so a waiter with a connection timeout is released as soon
            // as a reader attaches rather than after the whole transfer.
            _connectedTcs.TrySetResult(this);

            try
            {
                await _inputStream.CopyToAsync(outputStream, cancellationToken);

                _drainedTcs.TrySetResult(this);
            }
            catch (Exception e)
            {
                // Any failure, cancellation included, faults the drained task with the same
                // exception so the waiter sees it too; the caller still gets it through the
                // rethrow.
                _drainedTcs.TrySetException(e);

                throw;
            }
        }

        public void Dispose()
        {
            // Stream-backed pipes do not own their stream, so nothing is disposed or deleted.
            if (_file == null)
            {
                return;
            }

            // The stream is closed first because it was opened with FileShare.None, which would
            // block the delete.
            _inputStream.Dispose();
            
            var logger = Log.ForContext<JobPipe>().ForContext("file", _file);

            // A failed delete is only logged, so Dispose does not throw for it.
            try
            {
                File.Delete(_file);
                logger.Debug("Temporary spool file deleted successfully");
            }
            catch (Exception e)
            {
                logger.Error(e, "Failed to delete temporary file");
            }
        }
    }
}
