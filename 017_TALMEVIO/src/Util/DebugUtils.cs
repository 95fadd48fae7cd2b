/*
 * Prints the process id, then polls every 100 ms until a debugger attaches and breaks into it.
 */
using System.Diagnostics;

namespace TALMEVIO.Util;

public static class DebugUtils
{
    public static void WaitForDebugger()
    {
        Console.WriteLine($"Process {Environment.ProcessId} is waiting for a debugger to attach");
        while (!Debugger.IsAttached)
        {
            Thread.Sleep(100);
        }

        Debugger.Break();
    }
}
