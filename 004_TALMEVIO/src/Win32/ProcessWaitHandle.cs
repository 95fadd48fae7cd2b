/*
 * Wraps a native process handle as a WaitHandle so callers can block until it is signaled, with or
 * without a millisecond timeout; the IntPtr constructor takes ownership by default.
 */
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace TALMEVIO.Win32
{
    public class ProcessWaitHandle : WaitHandle
    {
        public ProcessWaitHandle(IntPtr hHandle_, bool takeOwnership_ = true)
        {
            SafeWaitHandle = new SafeWaitHandle(hHandle_, takeOwnership_);
        }

        public ProcessWaitHandle(SafeWaitHandle processHandle_)
        {
            SafeWaitHandle = processHandle_;
        }

        public bool WaitForExit()
        {
            return WaitOne();
        }

        public bool WaitForExit(int ms_)
        {
            return WaitOne(ms_);
        }
    }
}
