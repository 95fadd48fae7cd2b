/*
 * Pairs a WMI call's own result code with the remote command's result code.
 */
using System;

namespace TALMEVIO.WMI
{
    public struct RunRemoteCommandResult
    {
        public UInt32 WmiResult;
        public UInt32 ExecutionResult;
    }
}
