/*
 * Adds timeout wrappers to Task and Task<TResult>. Each one races the task against a Task.Delay
 * and throws TimeoutException if the delay finishes first. On timeout the task keeps running and
 * is not cancelled. The int overloads turn milliseconds into a TimeSpan and forward the call. The
 * token overloads link the caller's token to the delay so that cancellation ends the wait early.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace TALMEVIO.Extensions
{
  public static class TaskExtensions
  {
    public static async Task TimeoutAfter(
      this Task task_,
      TimeSpan timeout_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      CancellationTokenSource timeoutCts = new CancellationTokenSource();
      Task task = await Task.WhenAny(task_, Task.Delay(timeout_, timeoutCts.Token));
      if (task != task_)
        throw new TimeoutException(timeoutMsg_);
      // Cancelling stops the pending delay once the task has won, so its timer does not keep
      // running.
      timeoutCts.Cancel();
      // Awaiting the finished task rethrows its exception or cancellation, which WhenAny alone
      // never does.
      await task_;
    }

    public static async Task<TResult> TimeoutAfter<TResult>(
      this Task<TResult> task_,
      TimeSpan timeout_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      CancellationTokenSource timeoutCts = new CancellationTokenSource();
      if (task_ != await Task.WhenAny((Task) task_, Task.Delay(timeout_, timeoutCts.Token)))
        throw new TimeoutException(timeoutMsg_);
      timeoutCts.Cancel();
      // Returns the completed result, or rethrows the task's failure.
      return await task_;
    }

    public static async Task<TResult> TimeoutAfter<TResult>(
      this Task<TResult> task_,
      int timeoutMs_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      // For example, 2500 becomes a 2.5-second TimeSpan, and -1 becomes an infinite wait under
      // Task.Delay.
      return await task_.TimeoutAfter<TResult>(TimeSpan.FromMilliseconds((double) timeoutMs_), timeoutMsg_);
    }

    public static async Task TimeoutAfter(
      this Task task_,
      int timeoutMs_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      await task_.TimeoutAfter(TimeSpan.FromMilliseconds((double) timeoutMs_), timeoutMsg_);
    }

    public static async Task TimeoutAfter(
      this Task task_,
      TimeSpan timeout_,
      CancellationToken cancellationToken_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      // The delay also ends when the caller's token is cancelled; that is reported as
      // cancellation, not as a timeout. The original task is not cancelled either way.
      using (CancellationTokenSource timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken_))
      {
        if (task_ != await Task.WhenAny(task_, Task.Delay(timeout_, timeoutCts.Token)))
        {
          cancellationToken_.ThrowIfCancellationRequested();
          throw new TimeoutException(timeoutMsg_);
        }
        timeoutCts.Cancel();
      }
      // Runs after the linked source is disposed. It surfaces the task's own fault or
      // cancellation.
      await task_;
    }

    public static async Task<TResult> TimeoutAfter<TResult>(
      this Task<TResult> task_,
      TimeSpan timeout_,
      CancellationToken cancellationToken_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      // The non-generic overload throws on timeout or cancellation. Once it returns, the task has
      // finished and the second await yields its result.
      await ((Task) task_).TimeoutAfter(timeout_, cancellationToken_, timeoutMsg_);
      return await task_;
    }

    public static async Task TimeoutAfter(
      this Task task_,
      int timeoutMs_,
      CancellationToken cancellationToken_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      await task_.TimeoutAfter(TimeSpan.FromMilliseconds((double) timeoutMs_), cancellationToken_, timeoutMsg_);
    }

    public static async Task<TResult> TimeoutAfter<TResult>(
      this Task<TResult> task_,
      int timeoutMs_,
      CancellationToken cancellationToken_,
      string timeoutMsg_ = "The operation has timed out.")
    {
      // Converts milliseconds to a TimeSpan and passes the token on to the TimeSpan overload.
      return await task_.TimeoutAfter<TResult>(TimeSpan.FromMilliseconds((double) timeoutMs_), cancellationToken_, timeoutMsg_);
    }
  }
}
