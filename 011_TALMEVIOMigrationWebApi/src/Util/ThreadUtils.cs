using System;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Migration.WebApi.Util
{
    /// <summary>
    /// Helper functions for working with <see cref="Task"/> instances.
    /// </summary>
    public static class ThreadUtils
    {
        /// <summary>
        /// Runs a function in a background thread, and if it does not complete before the timeout period has passed, an exception is thrown.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="func">The function to run in the background, and the result of which to wait for.</param>
        /// <param name="timeout">The amount of time to wait for the <paramref name="func"/> to complete.</param>
        /// <param name="cancellationToken">Cancellation token for canceling the background function when the timeout period expires.</param>
        /// <returns>A <see cref="Task"/> that can be awaited on to obtain the result of the background function, or
        /// an exception that indicates the function call timed out.</returns>
        /// <exception cref="TimeoutException">Thrown of the timeout period expired before the background function completed execution.</exception>
        public static async Task<TResult> RunInBackgroundWithTimeout<TResult>(Func<TResult> func, TimeSpan timeout, CancellationToken cancellationToken = default, string functionDescription = "Task")
        {
            // This source cancels only the delay; the function itself never sees either token and
            // may run on after a timeout.
            var timeoutCts = new CancellationTokenSource();
            var funcTask = Task.Factory.StartNew(() =>
                func(), TaskCreationOptions.LongRunning);
            var delayTask = Task.Delay(timeout, timeoutCts.Token);

            // Caller cancellation ends the delay early, so the wait below wakes up and reports
            // cancellation instead of a timeout.
            using (cancellationToken.Register(() => { timeoutCts.Cancel(); }))
            {
                var completed = await Task.WhenAny(funcTask, delayTask);
                if (completed == funcTask)
                {
                    // If operation completes, cancel the timer so it can be disposed
                    timeoutCts.Cancel();
                    // Awaiting the finished task passes the result on, or rethrows the function's
                    // own exception.
                    return await funcTask;
                }

                // When the caller cancelled, OperationCanceledException is raised instead of
                // TimeoutException.
                cancellationToken.ThrowIfCancellationRequested();
                throw new TimeoutException($"{functionDescription} did not complete within {timeout}");
            }
        }
    }
}
