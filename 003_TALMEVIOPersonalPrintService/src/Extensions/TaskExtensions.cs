/*
 * Retries an async check until it returns true or the time limit passes, pausing between failed
 * attempts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class TaskExtensions
{
    public static async Task<bool> WaitForSuccessAsync(Func<CancellationToken, Task<bool>> taskFunc, TimeSpan timeToWait, TimeSpan timeAfterFailure)
    {
        try
        {
            using var cts = new CancellationTokenSource();
            cts.CancelAfter(timeToWait);

            var token = cts.Token;

            while (!token.IsCancellationRequested)
            {
                bool result;

                try
                {
                    // Exceptions from the check count as failure. Once the limit passes, the delay
                    // throws on the cancelled token and the outer catch returns false. With
                    // instant failures, a 10 second limit and a 2 second pause give about five
                    // attempts.
                    result = await taskFunc(cts.Token);
                    if (result)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // On purpose, as this is to support a retry method
                }

                await Task.Delay(timeAfterFailure, token);
            }
        }
        catch (OperationCanceledException)
        {
            // NOOP
        }

        return false;
    }
}
