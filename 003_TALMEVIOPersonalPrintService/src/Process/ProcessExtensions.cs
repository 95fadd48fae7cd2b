using System.Diagnostics;
using System.Text;

// ReSharper disable once CheckNamespace
namespace TALMEVIO.PersonalPrint.Service.Process;

/// <summary>
/// Provides extension methods for enhanced process execution and management, including utilities for capturing
/// standard output and standard error streams during process execution.
/// </summary>
/// <remarks>This class contains static methods designed to simplify common tasks when working with processes in
/// .NET, such as asynchronously waiting for process completion and capturing its output. These extensions do not alter the
/// original Process class, but provide additional functionality for existing process instances.</remarks>
public static class ProcessExtensions
{
    /// <summary>
    /// Starts the specified process and captures its standard output and standard error streams asynchronously.
    /// </summary>
    /// <remarks>The method enables asynchronous reading of the process output and error streams, allowing
    /// the caller to react to process completion or cancellation. The method is
    /// suitable for scenarios where output capture and process monitoring are required.</remarks>
    /// <param name="process">The process instance to start and monitor for output and errors.</param>
    /// <param name="token">Cancellation token for process execution</param>
    /// <param name="includeStandardError">If true, captures the process's standard error</param>
    /// <returns>The process's standard output</returns>
    public static async Task<string> StartCaptureAndWaitAsync(this global::System.Diagnostics.Process process, CancellationToken token, bool includeStandardError = true)
    {
        // Standard output and standard error lines are appended to this one builder, so their
        // relative order follows arrival order rather than the order the process wrote them.
        StringBuilder output = new();

        // Output and error events are raised on separate threads, so both handlers share this lock
        // to keep appends to the builder from interleaving.
        object outputLock = new();

        using var outputWaitHandle = new AutoResetEvent(false);
        using var errorWaitHandle = new AutoResetEvent(false);

        process.OutputDataReceived += (_, evt) =>
                                      {
                                          // A null line marks the end of the redirected stream;
                                          // signalling here lets the caller know that every output
                                          // line has been appended.
                                          if (evt.Data is null)
                                          {
                                              outputWaitHandle.Set();
                                          }
                                          else
                                          {
                                              lock (outputLock)
                                              {
                                                  output.AppendLine(evt.Data);
                                              }
                                          }
                                      };

        process.ErrorDataReceived += (_, evt) =>
                                     {
                                         if (evt.Data is null)
                                         {
                                             errorWaitHandle.Set();
                                         }
                                         else
                                         {
                                             lock (outputLock)
                                             {
                                                 output.AppendLine(evt.Data);
                                             }
                                         }
                                     };

        // Handlers are attached before Start so that no early line is raised without a subscriber.
        process.Start();

        process.BeginOutputReadLine();

        if (includeStandardError)
        {
            // Error reading only begins when standard error is redirected; calling
            // BeginErrorReadLine without redirection throws.
            process.BeginErrorReadLine();
        }

        // Exiting does not mean the event handlers have finished. If the token is cancelled, this
        // throws before the waits below and the process keeps running.
        await process.WaitForExitAsync(token);

        // This blocks until the output stream's end-of-data event arrives, so the returned text
        // holds every line. It blocks the calling thread rather than awaiting.
        outputWaitHandle.WaitOne();

        if (includeStandardError)
        {
            // The error handle is only set once reading has begun, so this waits only when
            // standard error was captured; otherwise it would never return.
            errorWaitHandle.WaitOne();
        }

        return output.ToString();
    }
}
