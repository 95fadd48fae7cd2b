/*
 * Runs the action once and returns its elapsed time as measured by a Stopwatch.
 */
using System;
using System.Diagnostics;

namespace TALMEVIO.Util.Profiling
{
    public class Timed
    {
        public static TimeSpan Action(Action action)
        {
            var sw = Stopwatch.StartNew();
            action.Invoke();
            sw.Stop();
            return sw.Elapsed;
        }
    }
}
