using System;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Extensions
{
    public static class WaitHandleExtensions
    {
        /// <summary>
        /// A task that completes when the handle is signalled (result true) or the timeout passes
        /// (result false); it never faults on timeout.
        /// </summary>
        public static Task<bool> ToWaitTask(this WaitHandle handle_, TimeSpan timeout_)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RegisteredWaitHandle? registration = null;
            registration = ThreadPool.RegisterWaitForSingleObject(
                handle_,
                (state, timedOut) =>
                {
                    tcs.TrySetResult(!timedOut);
                },
                null,
                timeout_,
                true);
            // The registration is released once the wait ends either way.
            tcs.Task.ContinueWith(_ => registration!.Unregister(null), TaskScheduler.Default);
            return tcs.Task;
        }
    }
}
