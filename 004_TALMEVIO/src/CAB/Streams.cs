/*
 * Bridges native FDI file and context handles to managed objects. CabFileStream wraps a FileStream
 * and allocates a GCHandle to itself; that handle's value is what FDI receives. Its static Open,
 * Read, Write, Close and Seek methods turn the handle back into the instance, report errors
 * through err and return -1 style values instead of throwing. CabOperationContext does the same
 * for the object performing an operation and its cancellation token, so static callbacks can find
 * both from one user pointer. Each object owns its handle and frees it in Dispose.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace TALMEVIO.CAB
{
    internal sealed class CabFileStream : IDisposable
    {
        /// <summary>
        /// Win32 ERROR_INVALID_PARAMETER, reported when a handle does not resolve to a stream.
        /// </summary>
        const int ErrorInvalidParameter = 87;
        GCHandle _thisHandle;
        FileStream _stream;

        public CabFileStream(string path, UnsafeNativeMethods.FnctlOpFlags oFlag, UnsafeNativeMethods.PermissionMode pMode, FileShare share = FileShare.Read)
        {
            // Both the file mode and the access come from oFlag.
            _stream = new FileStream(path, UnsafeNativeMethods.ToFileMode(oFlag), UnsafeNativeMethods.ToFileAccess(oFlag), share);
            // This normal GCHandle keeps the instance reachable, even with no managed reference to
            // it, until Dispose frees the handle.
            _thisHandle = GCHandle.Alloc(this);
        }

        /// <summary>
        /// FDI holds this value as a file handle; it is never an OS handle.
        /// </summary>
        internal IntPtr Handle => GCHandle.ToIntPtr(_thisHandle);

        internal static IntPtr Open(string file, UnsafeNativeMethods.FnctlOpFlags oFlag, UnsafeNativeMethods.PermissionMode pMode)
        {
            int err = 0;
            return Open(file, oFlag, pMode, ref err, IntPtr.Zero);
        }

        /// <summary>
        /// On failure this returns -1 with err set to the exception's HResult, and FDI treats -1 as
        /// a failed open.
        /// </summary>
        internal static IntPtr Open(string path, UnsafeNativeMethods.FnctlOpFlags oFlag, UnsafeNativeMethods.PermissionMode pMode, ref int err, IntPtr pv)
        {
            try
            {
                var r = new CabFileStream(path, oFlag, pMode);
                err = 0;
                return r.Handle;
            }
            catch (Exception ex)
            {
                err = ex.HResult;
                return new IntPtr(-1);
            }
        }

        /// <summary>
        /// Returns the number of bytes read, 0 at end of file, or uint.MaxValue (-1 as a 32-bit
        /// value) on failure. In that case err holds the HResult, or 87 for a bad handle.
        /// </summary>
        internal static uint Read(IntPtr hf, byte[] memory, int cb, ref int err, IntPtr pv)
        {
            uint ret = uint.MaxValue;
            CabFileStream stream;
            if (TryGetFromIntPtr(hf, out stream))
            {
                try
                {
                    ret = (uint)stream._stream.Read(memory, 0, cb);
                    err = 0;
                }
                catch (Exception ex)
                {
                    err = ex.HResult;
                }
            }
            else
            {
                err = ErrorInvalidParameter;
            }
            return ret;
        }

        internal static uint Write(IntPtr hf, byte[] memory, int cb, ref int err, IntPtr pv)
        {
            uint ret = uint.MaxValue;
            CabFileStream stream;
            if (TryGetFromIntPtr(hf, out stream))
            {
                try
                {
                    stream._stream.Write(memory, 0, cb);
                    // FileStream.Write either writes everything or throws, so success reports cb.
                    ret = (uint)cb;
                    err = 0;
                }
                catch (Exception ex)
                {
                    err = ex.HResult;
                }
            }
            else
            {
                err = ErrorInvalidParameter;
            }
            return ret;
        }

        internal static int Close(IntPtr hf, ref int err, IntPtr pv)
        {
            int ret = -1;
            CabFileStream stream;
            if (TryGetFromIntPtr(hf, out stream))
            {
                try
                {
                    // Dispose also frees the GCHandle, so after a successful close hf no longer
                    // identifies this stream.
                    stream.Dispose();
                    ret = 0;
                    err = 0;
                }
                catch (Exception ex)
                {
                    err = ex.HResult;
                }
            }
            else
            {
                err = ErrorInvalidParameter;
            }
            return ret;
        }

        internal static int Seek(IntPtr hf, int dist, int seekType, ref int err, IntPtr pv)
        {
            int ret = -1;
            CabFileStream stream;
            if (TryGetFromIntPtr(hf, out stream))
            {
                try
                {
                    // Any seekType other than SeekCur or SeekEnd, including unknown values, is
                    // treated as an offset from the start.
                    var type = SeekOrigin.Begin;
                    switch (seekType)
                    {
                        case UnsafeNativeMethods.SeekCur:
                            type = SeekOrigin.Current;
                            break;

                        case UnsafeNativeMethods.SeekEnd:
                            type = SeekOrigin.End;
                            break;

                        default:
                            break;
                    }

                    // The result is the new position measured from the start of the file.
                    ret = (int)stream._stream.Seek(dist, type);
                    err = 0;
                }
                catch (Exception ex)
                {
                    err = ex.HResult;
                }
            }
            else
            {
                err = ErrorInvalidParameter;
            }
            return ret;
        }

        internal static bool TryGetFromIntPtr(IntPtr hf, out CabFileStream cfs)
        {
            cfs = null;
            try
            {
                // Zero and -1 are rejected up front because Open never returns either for a live
                // stream. Any other bad value makes FromIntPtr throw, and the empty catch turns
                // that into false.
                if (hf != IntPtr.Zero && hf.ToInt64() != -1)
                {
                    GCHandle h = GCHandle.FromIntPtr(hf);
                    if (h.IsAllocated)
                    {
                        var c = h.Target as CabFileStream;
                        if (c != null)
                            cfs = c;
                    }
                }
            }
            catch (Exception)
            {
            }
            return cfs != null;
        }

        #region IDisposable Support

        private bool disposedValue; // To detect redundant calls

        private void Dispose(bool disposing)
        {
            // Guarded by disposedValue so repeated Dispose calls free the handle only once, for
            // example a Close callback followed by the end of a using block.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_stream != null)
                    {
                        _stream.Dispose();
                        _stream = null;
                    }
                    if (_thisHandle.IsAllocated)
                        _thisHandle.Free();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable Support
    }

    /// <summary>
    /// Lets static FDI callbacks get back to the performing object and its cancellation token
    /// through a single IntPtr user pointer.
    /// </summary>
    public class CabOperationContext<TPerformer> : IDisposable where TPerformer : class
    {
        public TPerformer Performer { get; }

        public System.Threading.CancellationToken CancellationToken { get; }

        /// <summary>
        /// Valid only until Dispose; callers pass it to native code and resolve it with
        /// TryGetFromHandle.
        /// </summary>
        public IntPtr Handle => GCHandle.ToIntPtr(_thisHandle);

        private GCHandle _thisHandle;

        public CabOperationContext(TPerformer performer, System.Threading.CancellationToken cancellationToken)
        {
            this.Performer = performer ?? throw new ArgumentNullException(nameof(performer));
            this.CancellationToken = cancellationToken;
            _thisHandle = GCHandle.Alloc(this);
        }

        public static bool TryGetFromHandle(IntPtr handle, out CabOperationContext<TPerformer> context)
        {
            // Unlike TryGetFromIntPtr, this has no zero check or catch, so an invalid handle
            // throws to the caller; in CabExtractor.NotifyImpl that becomes a -1 return.
            var h = GCHandle.FromIntPtr(handle);
            if (h.IsAllocated)
            {
                // A context made for another performer type does not match and yields false.
                if (h.Target is CabOperationContext<TPerformer> c)
                {
                    context = c;
                    return true;
                }
            }
            context = null;
            return false;
        }

        #region IDisposable Support
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Until it is freed, this handle alone keeps the context alive; freeing it
                    // lets the context be collected.
                    if (_thisHandle.IsAllocated)
                        _thisHandle.Free();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
