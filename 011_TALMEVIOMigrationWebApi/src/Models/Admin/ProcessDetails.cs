/*
 * Captures a one-time snapshot of a process's CPU times, start time, thread count and memory
 * counters into a plain object that can be serialized. FromCurrentProcess supplies the running
 * process and passes it to FromProcess, which does all the copying. Later changes in the process
 * are not reflected in a snapshot that was already taken.
 */
using System.Diagnostics;

namespace TALMEVIO.Migration.WebApi.Models.Admin
{
    public class ProcessDetails
    {
        public TimeSpan TotalProcessorTime { get; set; }

        public TimeSpan UserProcessorTime { get; set; }

        public DateTime StartTime { get; set; }

        public long VirtualMemorySize { get; set; }

        public long PeakWorkingSet { get; set; }

        public long PeakVirtualMemorySize { get; set; }

        public long PeakPagedMemorySize { get; set; }

        public long PagedSystemMemorySize { get; set; }

        public long PagedMemorySize { get; set; }

        public long NonpagedSystemMemorySize { get; set; }

        public long WorkingSet { get; set; }

        public int ThreadCount { get; set; }

        /// <summary>
        /// Reads each value from the Process once, when it is called. The memory figures come from
        /// the 64-bit counters, in bytes, so large processes do not overflow. ThreadCount is the
        /// size of the Threads collection at that moment.
        /// </summary>
        public static ProcessDetails FromProcess(Process proc)
        {
            return new ProcessDetails
            {
                ThreadCount = proc.Threads.Count,
                WorkingSet = proc.WorkingSet64,
                NonpagedSystemMemorySize = proc.NonpagedSystemMemorySize64,
                PagedMemorySize = proc.PagedMemorySize64,
                PagedSystemMemorySize = proc.PagedSystemMemorySize64,
                PeakPagedMemorySize = proc.PeakPagedMemorySize64,
                PeakVirtualMemorySize = proc.PeakVirtualMemorySize64,
                PeakWorkingSet = proc.PeakWorkingSet64,
                VirtualMemorySize = proc.VirtualMemorySize64,
                StartTime = proc.StartTime,
                TotalProcessorTime = proc.TotalProcessorTime,
                UserProcessorTime = proc.UserProcessorTime
            };
        }

        /// <summary>
        /// Convenience entry point that describes the process hosting this service.
        /// </summary>
        public static ProcessDetails FromCurrentProcess()
        {
            return FromProcess(Process.GetCurrentProcess());
        }
    }
}
