using System.Runtime.InteropServices;
using System.Runtime.Versioning;

using Microsoft.Win32.SafeHandles;

using TALMEVIO.Win32.SafeHandles;

namespace TALMEVIO.Win32.Print.ChangeMonitor;

/// <summary>
/// Monitors for changes to a printer or to the print jobs of a printer
/// </summary>
[SupportedOSPlatform("Windows")]
public class PrinterChangeMonitor : IDisposable
{
    public bool AlwaysRefresh { get; set; }
    public bool RegisterWaitOnlyOnce { get; set; }

    private bool _running;

    private readonly object _syncLock = new();

    private SafePrinterHandle? _printerHandle = null;
    private SafePrinterChangeNotificationHandle? _changeHandle = null;
    private AutoResetEvent? _resetEvent = null;
    private RegisteredWaitHandle? _waitHandle = null;

    private IntPtr _refreshOptions = IntPtr.Zero;

    private const uint PRINTER_NOTIFY_INFO_DISCARDED = 1;
    
    public PrinterChangeMonitor() { }

    /// <summary>
    /// Starts the change monitor on a printer or print server
    /// </summary>
    /// <param name="printerOrServer">The name of the printer or print server to monitor</param>
    /// <param name="mode">The mode to run the monitor in</param>
    /// <param name="access">The access to assert when getting a printer handle</param>
    /// <exception cref="InvalidOperationException">
    /// If the monitor is already running, or if an invalid monitor mode is specified
    /// </exception>
    /// <exception cref="Win32PrintException">
    /// If the printer handle or change notification could not be retrieved
    /// </exception>
    public void Start(string printerOrServer, MonitorMode mode, AccessMask access = AccessMask.PrinterAccessUse)
    {
        if (mode == MonitorMode.None)
        {
            throw new InvalidOperationException("At least one monitor mode must be specified.");
        }

        PrinterChangeFilter filter = PrinterChangeFilter.None;

        IReadOnlyList<PrinterNotificationField>? printerFields = null;
        IReadOnlyList<JobNotificationField>? jobFields = null;
        if (mode.HasFlag(MonitorMode.Printers))
        {
            filter |= PrinterChangeFilter.ChangePrinter;
            printerFields = Enum.GetValues(typeof(PrinterNotificationField)).Cast<PrinterNotificationField>().ToList();
        }
        if (mode.HasFlag(MonitorMode.Jobs))
        {
            filter |= PrinterChangeFilter.ChangeJob;
            jobFields = Enum.GetValues(typeof(JobNotificationField)).Cast<JobNotificationField>().ToList();
        }

        lock (_syncLock)
        {
            StartInternal(printerOrServer, filter, PrinterChangeOptions.NotifyCategoryAll, printerFields, jobFields, access);
        }
    }

    /// <summary>
    /// Starts the change monitor on a printer or print server
    /// </summary>
    /// <param name="printerOrServer">The name of the printer or print server to monitor</param>
    /// <param name="filter">The filter which describes the change notification conditions</param>
    /// <param name="options">Additional notification options</param>
    /// <param name="printerFields">For printer notification conditions, the list of printer fields to track</param>
    /// <param name="jobFields">For job notification conditions, the list of job fields to track</param>
    /// <param name="access">
    /// The access to assert when opening the printer handle; see OpenPrinter in the Windows API documentation
    /// for more details
    /// </param>
    /// <exception cref="InvalidOperationException">
    /// If the monitor is already running
    /// If <paramref name="options"/> is either the value 0 or the value 0x8000 (used with non-printer notifications).
    /// If <paramref name="options"/> is used with a non-printer notifications AND contains an invalid set of bits
    /// (0x8000 is set and some additional bit(s) are also set)
    /// </exception>
    /// <exception cref="Win32PrintException">If the printer handle or change notification could not be retrieved</exception>
    public void Start(string printerOrServer, PrinterChangeFilter filter, PrinterChangeOptions options = PrinterChangeOptions.NotifyCategoryAll, IReadOnlyList<PrinterNotificationField>? printerFields = null, IReadOnlyList<JobNotificationField>? jobFields = null, AccessMask access = AccessMask.PrinterAccessUse)
    {
        lock(_syncLock)
        {
            StartInternal(printerOrServer, filter, options, printerFields, jobFields, access);
        }
    }

    /// <summary>
    /// Callers must hold _syncLock, so Start, Stop and the wait callback never interleave.
    /// </summary>
    private void StartInternal(string printerOrServer, PrinterChangeFilter filter, PrinterChangeOptions options, IReadOnlyList<PrinterNotificationField>? printerFields, IReadOnlyList<JobNotificationField>? jobFields, AccessMask access)
    {
        // This check sits outside the try, so a second Start throws without tearing down the
        // monitor that is already running.
        if (_running)
        {
            throw new InvalidOperationException("Printer change monitor is already running.");
        }

        IntPtr pNotifyOptions = IntPtr.Zero;
        try
        {
            // The out parameter stores the handle in the field straight away, so Cleanup can close
            // it if a later step throws.
            if (!UnsafeNativeMethods.OpenPrinter(printerOrServer, out _printerHandle, IntPtr.Zero))
            {
                throw new Win32PrintException($"Could not open printer or print server handle '{printerOrServer}'");
            }

            // Returns IntPtr.Zero when no printer or job fields are given; the spooler is then
            // asked for no field data, and events carry only the change filter.
            pNotifyOptions = AllocFirstNotifyOptions(printerFields, jobFields);

            _changeHandle = UnsafeNativeMethods.FindFirstPrinterChangeNotification(_printerHandle, filter, options, pNotifyOptions);
            if (_changeHandle.IsInvalid)
            {
                throw new Win32PrintException("Failed to register for printer change notifications");
            }

            _resetEvent = new System.Threading.AutoResetEvent(false);
            // ownsHandle is false, so disposing the event leaves the change handle open;
            // _changeHandle alone closes it.
            _resetEvent.SafeWaitHandle = new SafeWaitHandle(_changeHandle.DangerousGetHandle(), false);

            RegisterWaitCallback();

            {
                // A dwFlags value of 1 on the options passed to FindNextPrinterChangeNotification
                // asks for a full refresh. The block is built once here, reused by every callback
                // and freed in Cleanup.
                PrinterNotifyOptions refreshOptions = new()
                {
                    dwVersion = 2,
                    dwFlags = PRINTER_NOTIFY_INFO_DISCARDED,
                };
                _refreshOptions = Marshal.AllocHGlobal(Marshal.SizeOf(refreshOptions));
                Marshal.StructureToPtr(refreshOptions, _refreshOptions, false);

            }
            
            // Set only after every step has succeeded; the finally block relies on it to tell
            // success from failure.
            _running = true;
        }
        catch (Exception)
        {
            _running = false;
            throw;
        }
        finally
        {
            // Alloc'd memory is no longer needed after one call to FindFirstPrinterChangeNotification, or upon error
            if (pNotifyOptions != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pNotifyOptions);
            }
            // Any failure after OpenPrinter leaves _running false, so every handle acquired so far
            // is released before the exception propagates.
            if (!_running)
            {
                Cleanup();
            }
        }
    }

    /// <summary>
    /// Releases monitor resources, in the context of an exception being thrown (or in dispose context)
    /// </summary>
    private void Cleanup()
    {
        // The wait is unregistered first, so the thread pool stops waiting on the event before the
        // event and change handle are closed. Unregister(null) does not wait for a callback that
        // is already running; that callback sees the null _changeHandle under the lock and
        // returns.
        if (_waitHandle != null)
        {
            _waitHandle.Unregister(null);
            _waitHandle = null;
        }
        if (_resetEvent != null)
        {
            _resetEvent.Dispose();
            _resetEvent = null;
        }
        if (_changeHandle != null)
        {
            _changeHandle.Dispose();
            _changeHandle = null;
        }
        if (_printerHandle != null)
        {
            _printerHandle.Dispose();
            _printerHandle = null;
        }

        if (_refreshOptions != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(_refreshOptions);
            _refreshOptions = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Stops the printer change monitor
    /// </summary>
    /// <exception cref="InvalidOperationException">If the monitor is not currently running</exception>
    public void Stop()
    {
        lock (_syncLock)
        {
            StopInternal();
        }
    }

    private void StopInternal()
    {
        if(!_running)
        {
            throw new InvalidOperationException("Cannot stop a change monitor that is not running.");
        }

        Cleanup();

        // Cleanup has already nulled every handle, so a stopped monitor can be started again.
        _running = false;
    }

    private void RegisterWaitCallback()
    {
        if (_waitHandle != null)
        {
            _waitHandle.Unregister(null);
        }
        // The last argument is executeOnlyOnce. When RegisterWaitOnlyOnce is true, this single
        // registration fires on every signal. When it is false, each registration fires once and
        // the callback registers again.
        _waitHandle = System.Threading.ThreadPool.RegisterWaitForSingleObject(_resetEvent, PrinterNotifyWaitCallback, _resetEvent, -1, !RegisterWaitOnlyOnce);
    }

    private void PrinterNotifyWaitCallback(object? state, bool timedOut)
    {
        SafePrinterNotifyInfoHandle? notifyInfo = null;

        // The timeout is -1, which means infinite, so this branch is not expected to run.
        if (timedOut)
        {
            return;
        }

        PrinterChangeNotificationEvent changeEvent = new PrinterChangeNotificationEvent();
        PrinterChangeFilter changeFilter = PrinterChangeFilter.None;
        lock (_syncLock)
        {
            // If the user has stopped the notification, then we're done.
            if (_changeHandle == null || _changeHandle.IsInvalid)
            {
                return;
            }

            // With AlwaysRefresh every callback requests the full data set, not just the fields
            // that changed.
            if (AlwaysRefresh)
            {
                if (!UnsafeNativeMethods.FindNextPrinterChangeNotification(_changeHandle, out changeFilter, _refreshOptions, out notifyInfo))
                {
                    changeEvent.Exception = new Win32PrintException("Failed to retrieve printer change notification info");
                }
            }
            else
            {
                // Passing no options returns only the changes since the last call, and it also
                // resets the change handle for the next signal.
                if (!UnsafeNativeMethods.FindNextPrinterChangeNotification(_changeHandle, out changeFilter, IntPtr.Zero, out notifyInfo))
                {
                    changeEvent.Exception = new Win32PrintException("Failed to retrieve printer change notification info");
                }
                // If there were too many changes to list, then get the full list with the refresh options
                else if (!notifyInfo.IsInvalid)
                {
                    PrinterNotifyInfo header = (PrinterNotifyInfo)Marshal.PtrToStructure(notifyInfo.DangerousGetHandle(), typeof(PrinterNotifyInfo));
                    // The spooler dropped some changes, so the data from this call is incomplete
                    // and a full refresh replaces it.
                    if ((header.Flags & PRINTER_NOTIFY_INFO_DISCARDED) == PRINTER_NOTIFY_INFO_DISCARDED)
                    {
                        if (!UnsafeNativeMethods.FindNextPrinterChangeNotification(_changeHandle, out changeFilter, _refreshOptions, out notifyInfo))
                        {
                            changeEvent.Exception = new Win32PrintException("Failed to retrieve printer change notification info");
                        }
                    }
                }
            }

            // Registration happens again only in the one-shot mode; a persistent registration set
            // up with RegisterWaitOnlyOnce would otherwise be duplicated.
            if (_resetEvent != null && !RegisterWaitOnlyOnce)
            {
                // Register again for the next change
                RegisterWaitCallback();
            }
        }

        // HasData and Changes are captured inside the callback, but parsing and raising the event
        // run on a separate task, off the lock and the thread pool wait thread.
        changeEvent.HasData = !notifyInfo.IsInvalid;
        changeEvent.Changes = changeFilter;
        Task.Run(() =>
        {
            try
            {
                if (changeEvent.HasData)
                {
                    PrepareNotificationEvent(changeEvent, changeFilter, notifyInfo.DangerousGetHandle());
                }
                OnChangeEvent(changeEvent);
            }
            finally
            {
                // The native buffer is freed only after the handlers return, so everything read
                // from it has to be read in PrepareNotificationEvent or in the handlers
                // themselves.
                if (!notifyInfo.IsInvalid)
                {
                    notifyInfo.Dispose();
                }
            }
        });
    }

    /// <summary>
    /// The buffer holds a PrinterNotifyInfo header followed directly by Count PrinterNotifyInfoData
    /// entries. Each entry carries one field of one printer or job.
    /// </summary>
    protected virtual void PrepareNotificationEvent(PrinterChangeNotificationEvent changeEvent, PrinterChangeFilter changeFilter, IntPtr pNotifyInfo)
    {
        PrinterNotifyInfo notifyInfo = (PrinterNotifyInfo)Marshal.PtrToStructure(pNotifyInfo, typeof(PrinterNotifyInfo));
        if(notifyInfo.Count == 0)
        {
            return;
        }

        // Collect the structs in a more friendly form
        PrinterNotifyInfoData[] notifyInfoData = new PrinterNotifyInfoData[notifyInfo.Count];
        {
            int notifyInfoDataSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(PrinterNotifyInfoData));
            // Entry i is at pNotifyInfo + headerSize + i * entrySize. For example, with a 12-byte
            // header and 32-byte entries, entry 2 would start at offset 12 + 2 * 32 = 76.
            long pCurrentNotifyInfoData = pNotifyInfo.ToInt64() + System.Runtime.InteropServices.Marshal.SizeOf(notifyInfo);
            for (uint i = 0; i < notifyInfo.Count; ++i)
            {
                notifyInfoData[i] = (PrinterNotifyInfoData)Marshal.PtrToStructure((IntPtr)pCurrentNotifyInfoData, typeof(PrinterNotifyInfoData));
                pCurrentNotifyInfoData += notifyInfoDataSize;
            }
        }

        // Several entries share an Id, one per changed field, so these maps merge them into one
        // object per printer or job. The lists keep the order in which each Id first appears.
        Dictionary<uint, Job> jobs = new Dictionary<uint, Job>();
        Dictionary<uint, PrinterInfoWithId> printers = new Dictionary<uint, PrinterInfoWithId>();

        foreach (PrinterNotifyInfoData infoData in notifyInfoData)
        {
            switch (infoData.Type)
            {
                case PrinterOrJobNotifyType.Printer:
                    PrinterInfoWithId? printer = null;
                    if (!printers.TryGetValue(infoData.Id, out printer))
                    {
                        printer = new PrinterInfoWithId() { Id = infoData.Id };
                        printers[infoData.Id] = printer;
                        // The lists stay null when the buffer has no entry of that type, so
                        // handlers must check for null.
                        if (changeEvent.Printers == null)
                        {
                            changeEvent.Printers = new List<PrinterInfo>();
                        }
                        changeEvent.Printers.Add(printer);
                    }
                    PopulatePrinterField(printer, (PrinterNotificationField)infoData.Field, infoData.NotifyData);
                    break;
                case PrinterOrJobNotifyType.Job:
                    Job? job = null;
                    if (!jobs.TryGetValue(infoData.Id, out job))
                    {
                        job = new Job() { Id = infoData.Id };
                        jobs[infoData.Id] = job;
                        if (changeEvent.Jobs == null)
                        {
                            changeEvent.Jobs = new List<Job>();
                        }
                        changeEvent.Jobs.Add(job);
                    }
                    PopulateJobField(job, (JobNotificationField)infoData.Field, infoData.NotifyData);
                    break;
            }
        }
    }

    /// <summary>
    /// String fields are read through pBuf and numeric fields from adwData0. Fields not listed here
    /// are ignored.
    /// </summary>
    private static void PopulatePrinterField(PrinterInfoWithId printer, PrinterNotificationField field, PrinterNotifyInfoDataUnion data)
    {
        switch (field)
        {
            case PrinterNotificationField.ServerName:
                printer.Server = data.UnmarshalString();
                break;
            case PrinterNotificationField.PrinterName:
                printer.Name = data.UnmarshalString();
                break;
            case PrinterNotificationField.ShareName:
                printer.ShareName = data.UnmarshalString();
                break;
            case PrinterNotificationField.PortName:
                printer.PortName = data.UnmarshalString();
                break;
            case PrinterNotificationField.DriverName:
                printer.DriverName = data.UnmarshalString();
                break;
            case PrinterNotificationField.Comment:
                printer.Comment = data.UnmarshalString();
                break;
            case PrinterNotificationField.Location:
                printer.Location = data.UnmarshalString();
                break;
            case PrinterNotificationField.DevMode:
                // The type returned is of type DevMode, but apparently omits the private members of
                // this structure.
                if (data.pBuf != IntPtr.Zero)
                {
                    // A null pBuf leaves the existing DeviceMode in place rather than clearing it.
                    printer.DeviceMode = new DeviceMode(data.pBuf);
                }
                break;
            case PrinterNotificationField.SeparatorFile:
                printer.SeparatorFile = data.UnmarshalString();
                break;
            case PrinterNotificationField.PrintProcessor:
                printer.PrintProcessor = data.UnmarshalString();
                break;
            case PrinterNotificationField.Parameters:
                printer.Parameters = data.UnmarshalString();
                break;
            case PrinterNotificationField.DataType:
                printer.DataType = data.UnmarshalString();
                break;
            case PrinterNotificationField.Attributes:
                printer.Attributes = (PrinterAttributes)data.adwData0;
                break;
            case PrinterNotificationField.Priority:
                printer.Priority = data.adwData0;
                break;
            case PrinterNotificationField.DefaultPriority:
                printer.DefaultPriority = data.adwData0;
                break;
            case PrinterNotificationField.Status:
                printer.Status = (PrinterStatus)data.adwData0;
                break;
            case PrinterNotificationField.JobCount:
                printer.cJobs = data.adwData0;
                break;
            case PrinterNotificationField.AveragePPM:
                printer.AveragePPM = data.adwData0;
                break;
            default:
                break;
        }
    }

    private static void PopulateJobField(Job job, JobNotificationField field, PrinterNotifyInfoDataUnion data)
    {
        switch (field)
        {
            case JobNotificationField.PrinterName:
                job.Printer = data.UnmarshalString();
                break;
            case JobNotificationField.MachineName:
                job.MachineName = data.UnmarshalString();
                break;
            case JobNotificationField.PortName:
                job.PortName = data.UnmarshalString();
                break;
            case JobNotificationField.UserName:
                job.UserName = data.UnmarshalString();
                break;
            case JobNotificationField.NotifyName:
                job.NotifyName = data.UnmarshalString();
                break;
            case JobNotificationField.DataType:
                job.DataType = data.UnmarshalString();
                break;
            case JobNotificationField.PrintProcessor:
                job.PrintProcessor = data.UnmarshalString();
                break;
            case JobNotificationField.Parameters:
                job.Parameters = data.UnmarshalString();
                break;
            case JobNotificationField.DriverName:
                job.DriverName = data.UnmarshalString();
                break;
            case JobNotificationField.DevMode:
                if (data.pBuf != IntPtr.Zero)
                {
                    job.DeviceMode = new DeviceMode(data.pBuf);
                }
                break;
            case JobNotificationField.Status:
                job.Status = (JobStatus)data.adwData0;
                break;
            case JobNotificationField.StatusString:
                job.StatusDescription = data.UnmarshalString();
                break;
            case JobNotificationField.Document:
                job.Document = data.UnmarshalString();
                break;
            case JobNotificationField.Priority:
                job.Priority = data.adwData0;
                break;
            case JobNotificationField.Position:
                job.Position = data.adwData0;
                break;
            case JobNotificationField.Submitted:
                if (data.pBuf != IntPtr.Zero)
                {
                    // For Submitted, pBuf points to a SYSTEMTIME; when it is null, Submitted keeps
                    // its previous value.
                    SystemTime systemTime = (SystemTime)Marshal.PtrToStructure(data.pBuf, typeof(SystemTime));
                    job.Submitted = systemTime.ToDateTime();
                }
                break;
            case JobNotificationField.Time:
                job.Time = data.adwData0;
                break;
            case JobNotificationField.TotalPages:
                job.TotalPages = data.adwData0;
                break;
            case JobNotificationField.PagesPrinted:
                job.PagesPrinted = data.adwData0;
                break;
            case JobNotificationField.TotalBytes:
                job.Size = data.adwData0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Event listener, called whenever a change event has been fired
    /// </summary>
    public event EventHandler<PrinterChangeNotificationEvent>? ChangeEvent;

    protected virtual void OnChangeEvent(PrinterChangeNotificationEvent args)
    {
        ChangeEvent?.Invoke(this, args);
    }

    /// <summary>
    /// Allocates the block of data needed to register for notifications, including the Printer and Job notification field options (which must be allocated first)
    /// </summary>
    /// <param name="printerFields">The list of fields to track for the Printer notification</param>
    /// <param name="jobFields">The list of fields to track for the Job notification</param>
    /// <returns>An unmanaged memory pointer to the data that is needed in the dwFlags member of the FindFirstPrinterChangeNotification call. The value must be freed with Marshal.FreeHGlobal</returns>
    private static IntPtr AllocFirstNotifyOptions(IReadOnlyList<PrinterNotificationField>? printerFields, IReadOnlyList<JobNotificationField>? jobFields)
    {
        if ((printerFields == null || printerFields.Count == 0)
            &&
            (jobFields == null || jobFields.Count == 0))
        {
            return IntPtr.Zero;
        }

        PrinterNotifyOptions notifyOptions = new()
        {
            dwVersion = 2,
            dwFlags = 0,
            Count = 0,
            // lpTypes is the block of memory pointed to that immediately follows this structure
        };

        int totalSize = Marshal.SizeOf(notifyOptions);
        int origSize = totalSize;

        PrinterNotifyOptionsType printerOptionsType = new();
        int printerSize = 0;
        if (printerFields != null && printerFields.Count > 0)
        {
            ++notifyOptions.Count;

            printerOptionsType.Type = PrinterOrJobNotifyType.Printer;
            printerOptionsType.Count = (uint)printerFields.Count;
            // pFields is the block of memory pointed to that immediately follows this structure
            
            printerSize = Marshal.SizeOf(printerOptionsType);
            totalSize += printerSize;
            // Each field is stored as a 16-bit value, matching the WORD array that pFields points
            // to.
            totalSize += printerFields.Count * sizeof(short);
        }

        PrinterNotifyOptionsType jobsOptionsType = new();
        int jobsSize = 0;
        if (jobFields != null && jobFields.Count > 0)
        {
            ++notifyOptions.Count;
            
            jobsOptionsType.Type = PrinterOrJobNotifyType.Job;
            jobsOptionsType.Count = (uint)jobFields.Count;
            // pFields is the block of memory pointed to that immediately follows this structure

            jobsSize = Marshal.SizeOf(jobsOptionsType);
            totalSize += jobsSize;
            totalSize += jobFields.Count * sizeof(short);
        }

        IntPtr pNotifyOptions = Marshal.AllocHGlobal(totalSize);
        notifyOptions.lpTypes = new IntPtr(pNotifyOptions.ToInt64() + origSize);

        Marshal.StructureToPtr(notifyOptions, pNotifyOptions, false);
        
        long currentTypePtr = notifyOptions.lpTypes.ToInt64();
        // The field lists start after every type struct, which is why both sizes are added before
        // anything is written.
        long currentFieldPtr = currentTypePtr + printerSize + jobsSize;

        if (printerSize > 0)
        {
            printerOptionsType.pFields = (IntPtr)currentFieldPtr;
            Marshal.StructureToPtr(printerOptionsType, (IntPtr)currentTypePtr, false);
            // Only the printer entry advances the type pointer; the job entry is always the last
            // one written.
            currentTypePtr += printerSize;

            foreach (PrinterNotificationField field in printerFields!)
            {
                Marshal.WriteInt16((IntPtr)currentFieldPtr, (short)field);
                currentFieldPtr += 2;
            }
        }

        if (jobsSize > 0)
        {
            jobsOptionsType.pFields = (IntPtr)currentFieldPtr;
            Marshal.StructureToPtr(jobsOptionsType, (IntPtr)currentTypePtr, false);

            foreach (JobNotificationField field in jobFields!)
            {
                Marshal.WriteInt16((IntPtr)currentFieldPtr, (short)field);
                currentFieldPtr += 2;
            }
        }

        return pNotifyOptions;
    }

    // To detect redundant calls
    private bool _disposedValue = false;

    /// <summary>
    /// Cleanup also runs from the finalizer path, so unmanaged handles and memory are released even
    /// without an explicit Dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            lock (_syncLock)
            {
                Cleanup();
            }

            _disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    ~PrinterChangeMonitor()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(false);
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// What the monitor watches for changes
    /// </summary>
    [Flags]
    public enum MonitorMode
    {
        None = 0,
        Printers = 1,
        Jobs = 2,
        /// <summary>
        /// Printers | Jobs.
        /// </summary>
        All = 3,
    }
}
