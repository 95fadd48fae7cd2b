/*
 * Wraps a spooler handle opened on the ",XcvMonitor name" or ",XcvPort name" pseudo-printer and
 * sends XcvData requests through it. The static openers build that name and pass it to the private
 * constructor, which uses OpenPrinter when there are no option flags and OpenPrinter2 otherwise.
 * The Invoke overloads differ only in how input is marshalled and whether output is read. Strings
 * are encoded with a trailing terminator, byte arrays are copied as they are, and structs are
 * marshalled with StructureToPtr. Every unmanaged buffer is freed in a finally block. Dispose
 * closes the handle once, and every call afterwards uses the nulled handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using TALMEVIO.Logging;
using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32.Print.PortMonitors
{
    public class XcvHandle : IDisposable
    {
        private SafePrinterHandle _handle = null;
        private bool disposedValue;

        public AccessMask Access { get; private set; }

        /// <summary>
        /// Opens an XCV handle to a specified monitor.
        /// </summary>
        /// <param name="access_">Flags determining desired access for the handle.</param>
        /// <param name="monitor_">The name of the port monitor for which to request a handle.</param>
        /// <param name="server_">The host name of the print server on which the monitor is installed.</param>
        public static XcvHandle OpenMonitorXcv(AccessMask access_, string monitor_, string server_ = "")
        {
            return XcvHandle.OpenMonitorXcv(access_, PrinterOptionFlags.None, monitor_, server_);
        }

        public static XcvHandle OpenMonitorXcv(AccessMask access_, PrinterOptionFlags options_, string monitor_, string server_ = "")
        {
            string xcvName = XcvHandle.GetXcvName(server_, monitor_, "XcvMonitor");
            return new XcvHandle(xcvName, access_, options_);
        }

        /// <summary>
        /// Opens an XCV handle to a specified port on a monitor.
        /// </summary>
        /// <param name="port_">The name of the port for which to request a handle.</param>
        /// <param name="server_">The host name of the print server on which the monitor is installed.</param>
        public static XcvHandle OpenPortXcv(AccessMask access_, string port_, string server_ = "")
        {
            return XcvHandle.OpenPortXcv(access_, PrinterOptionFlags.None, port_, server_);
        }

        public static XcvHandle OpenPortXcv(AccessMask access_, PrinterOptionFlags options_, string port_, string server_ = "")
        {
            string xcvName = XcvHandle.GetXcvName(server_, port_, "XcvPort");
            return new XcvHandle(xcvName, access_, options_);
        }

        /// <summary>
        /// Produces the proper value to pass into OpenPrinter to get the desired XCV handle.
        /// </summary>
        /// <param name="server_">The server on which is installed the monitor/port.</param>
        /// <param name="objectName_">The name of the monitor/port for which to request a handle.</param>
        /// <param name="objectType_">"XcvMonitor" if requesting a monitor handle; "XcvPort" if requesting a port handle.</param>
        private static string GetXcvName(string server_, string objectName_, string objectType_)
        {
            // Server "srv" with monitor "M" gives "\\srv\,XcvMonitor M"; an empty server gives
            // ",XcvMonitor M".
            var builder = new StringBuilder();
            if (!String.IsNullOrEmpty(server_))
                builder.Append(@"\\").Append(server_).Append(@"\");

            builder.Append(',').Append(objectType_).Append(' ').Append(objectName_);
            return builder.ToString();
        }

        private XcvHandle(string xcvName_, AccessMask access_, PrinterOptionFlags options_)
        {
            this.Access = access_;
            // Only the desired access is set; no datatype or device mode is requested.
            PrintDefaults printerDefaults_ = new()
            {
                Datatype = null,
                DevMode = IntPtr.Zero,
                DesiredAccess = access_
            };

            // PrinterOptionFlags.None uses plain OpenPrinter; any other flags are passed to
            // OpenPrinter2 with a PrinterOptions structure whose cbSize is its marshalled size.
            if (options_ == PrinterOptionFlags.None)
            {
                if (!UnsafeNativeMethods.OpenPrinter(xcvName_, out _handle, ref printerDefaults_))
                    throw new Win32PrintException($"Could not open XCV handle: {xcvName_}");

            }
            else
            {
                var xcvPrinterOptions = new PrinterOptions()
                {
                    dwFlags = options_
                };
                xcvPrinterOptions.cbSize = (uint)Marshal.SizeOf(xcvPrinterOptions);

                if (!UnsafeNativeMethods.OpenPrinter2(xcvName_, out _handle, ref printerDefaults_, ref xcvPrinterOptions))
                    throw new Win32PrintException($"Could not open XCV handle: {xcvName_}");

            }

            Log.Trace($"Opened handle to XCV: {xcvName_}");
        }

        public void Invoke(string method_, string input_, out uint status_, Encoding enc_ = null)
        {
            Encoding enc = enc_;
            if (enc == null)
                enc = System.Text.Encoding.Unicode;

            // The terminator is appended before encoding, so with UTF-16 "AB" becomes 6 bytes. A
            // null string becomes a lone terminator.
            this.Invoke(method_, enc.GetBytes(input_ + "\0"), out status_);
        }

        public void Invoke(string method_, byte[] input_, out uint status_)
        {
            status_ = 0;

            IntPtr pInput = IntPtr.Zero;
            try
            {
                pInput = Marshal.AllocHGlobal(input_.Length);
                Marshal.Copy(input_, 0, pInput, input_.Length);
                uint inputSize = (uint)input_.Length;
                uint bytesNeeded = 0;
                // Only a false return from XcvData throws. A true return with a nonzero monitor
                // status is left in status_ for the caller to check.
                if (!UnsafeNativeMethods.XcvData(_handle, method_, pInput, inputSize, IntPtr.Zero, 0, out bytesNeeded, out status_))
                    throw new Win32PrintException($"XCV data failed - Status = {status_}");
            }
            finally
            {
                if (pInput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pInput);
            }
        }

        public void Invoke(string method_, string input_, out byte[] output_, out uint status_, Encoding? enc_ = null, bool errorOnNoData_ = true)
        {
            Encoding enc = enc_ ?? System.Text.Encoding.Unicode;
            this.Invoke(method_, enc.GetBytes(input_ + "\0"), out output_, out status_, errorOnNoData_);
        }

        public void Invoke(string method_, byte[] input_, out byte[] output_, out uint status_, bool errorOnNoData_)
        {
            status_ = 0;
            output_ = null;

            IntPtr pInput = IntPtr.Zero;
            IntPtr pOutput = IntPtr.Zero;
            try
            {
                uint inputSize = 0;
                if (input_ != null)
                {
                    pInput = Marshal.AllocHGlobal(input_.Length);
                    Marshal.Copy(input_, 0, pInput, input_.Length);
                    inputSize = (uint)input_.Length;
                }

                uint bytesNeeded = 0;
                // This first call passes no output buffer and only probes the size. Its return
                // value is ignored, and bytesNeeded decides what happens next.
                UnsafeNativeMethods.XcvData(_handle, method_, pInput, inputSize, IntPtr.Zero, 0, out bytesNeeded, out status_);
                if (bytesNeeded > 0)
                {
                    output_ = new byte[(int)bytesNeeded];
                    pOutput = Marshal.AllocHGlobal(output_.Length);
                    if (!UnsafeNativeMethods.XcvData(_handle, method_, pInput, inputSize, pOutput, (uint)output_.Length, out bytesNeeded, out status_))
                        throw new Win32PrintException($"XCV data failed - Status = {status_}");

                    Marshal.Copy(pOutput, output_, 0, output_.Length);
                }
                else if (errorOnNoData_)
                {
                    throw new Win32PrintException("Could not determine bytes needed for XcvData operation");
                }
            }
            finally
            {
                if (pInput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pInput);
                if (pOutput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pOutput);
            }
        }

        /// <summary>
        /// The output buffer is sized from the marshalled size of out_, which then serves only as a
        /// template. out_ is replaced with the unmarshalled result only when XcvData succeeds.
        /// </summary>
        public void InvokeWithStructs<TIn, TOut>(string method_, ref TIn in_, ref TOut out_, out uint status_)
        {
            status_ = 0;

            IntPtr pInput = IntPtr.Zero, pOutput = IntPtr.Zero;
            try
            {
                int inputSize = Marshal.SizeOf(in_);
                int outputSize = Marshal.SizeOf(out_);

                pInput = Marshal.AllocHGlobal(inputSize);
                pOutput = Marshal.AllocHGlobal(outputSize);
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure.
                Marshal.StructureToPtr(in_, pInput, false);
                uint bytesNeeded = 0;

                if (!UnsafeNativeMethods.XcvData(_handle, method_, pInput, (uint)inputSize, pOutput, (uint)outputSize, out bytesNeeded, out status_))
                    throw new Win32PrintException($"XCV data failed - Status = {status_}");

                out_ = (TOut)Marshal.PtrToStructure(pOutput, typeof(TOut));
            }
            finally
            {
                if (pInput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pInput);
                if (pOutput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pOutput);
            }
        }

        public void InvokeWithInputStruct<TIn>(string method_, ref TIn in_, out uint status_)
        {
            status_ = 0;

            IntPtr pInput = IntPtr.Zero;
            try
            {
                int inputSize = Marshal.SizeOf(in_);

                pInput = Marshal.AllocHGlobal(inputSize);
                Marshal.StructureToPtr(in_, pInput, false);
                uint bytesNeeded = 0;

                if (!UnsafeNativeMethods.XcvData(_handle, method_, pInput, (uint)inputSize, IntPtr.Zero, 0, out bytesNeeded, out status_))
                    throw new Win32PrintException($"XCV data failed - Status = {status_}");
            }
            finally
            {
                if (pInput != IntPtr.Zero)
                    Marshal.FreeHGlobal(pInput);
            }
        }

        /// <summary>
        /// Zero means success. Any other status becomes a Win32PrintException that carries the
        /// status as its error code.
        /// </summary>
        public static void ThrowIfStatusInvalid(uint status_)
        {
            if (status_ != 0)
                throw new Win32PrintException((int)status_, $"Invalid status received from XcvData: {status_}");
        }

        /// <summary>
        /// disposedValue makes repeat calls harmless. The handle is closed whether or not disposing
        /// is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (_handle != null)
                {
                    _handle.Close();
                    _handle = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
