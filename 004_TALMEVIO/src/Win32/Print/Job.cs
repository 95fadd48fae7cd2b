using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TALMEVIO.Win32.Print;

public class Job {
    /// <summary>
    /// Zero stands for "no position known", matching the Position documentation below.
    /// </summary>
    public const uint JOB_POSITION_UNSPECIFIED = 0;

    /// <summary>A unique value that identifies this job</summary>
    public uint Id { get; set; }
    /// <summary>
    /// if null, indicates all printers, or there was a problem
    /// </summary>
    public string? Printer { get; set; }
    /// <summary>
    /// The machine name of the client submitting the print job. 
    /// This might be a remote system
    /// </summary>
    public string? MachineName { get; set; }
    public string? PortName { get; set; }
    /// <summary>
    /// The person submitting the print job
    /// </summary>
    public string? UserName { get; set; }
    public string? Document { get; set; }
    public string? NotifyName { get; set; }
    public string? DataType { get; set; }
    public string? PrintProcessor { get; set; }
    public string? Parameters { get; set; }
    public string? DriverName { get; set; }
    public DeviceMode? DeviceMode { get; set; }
    /// <summary>
    /// Status messages from the underlying printer driver
    /// </summary>
    public string? StatusDescription { get; set; }
    public JobStatus Status { get; set; }
    /// <summary>
    /// The priority of a particular job, from 1 - lowest 
    /// to 99 - highest
    /// </summary>
    public uint Priority { get; set; }
    /// <summary>
    /// The position of the job in the print queue, with 1
    /// being next. JOB_POSITION_UNSPECIFIED if not available.
    /// </summary>
    public uint Position { get; set; }
    /// <summary>
    /// Indicates the time beyond which a job is available for
    /// printing and is stored as the amount of minutes since
    /// midnight. If not set, then this is zero.
    /// </summary>
    public uint StartTime { get; set; }
    /// <summary>
    /// If not 0, the time beyond which a job is no longer 
    /// available for printing, in terms of the amount of 
    /// elapsed minutes since midnight.
    /// </summary>
    public uint UntilTime { get; set; }
    public uint TotalPages { get; set; }
    public uint Size { get; set; }
    public DateTime Submitted { get; set; }
    /// <summary>
    /// The amount of time in milliseconds taken to print and spool the document
    /// </summary>
    public uint Time { get; set; }
    public uint PagesPrinted { get; set; }
    /// <summary>
    /// Records which info level filled this job, since level 1 leaves fields such as StartTime,
    /// Size and Time at zero and the level 2 only fields null.
    /// </summary>
    public uint Level { get; set; }

    /// <summary>
    /// The raw spooler status bits are cast straight across, so JobStatus values must match the
    /// spooler's bit values and several flags may be set at once.
    /// </summary>
    public static JobStatus ConvertStatus(uint status_)
    {
        return (JobStatus)status_;
    }
}
internal sealed class JobInfo1Builder : IJobInfoBuilder
{
    public Job Create(IntPtr ptr_)
    {
        // Strings in the struct point into the caller's buffer and are copied into the Job here,
        // so the Job stays valid after that buffer is freed.
        var jobInfo1 = (JobInfo1)Marshal.PtrToStructure(ptr_, typeof(JobInfo1))!;
        var return_value = new Job
        {
            Id = jobInfo1.JobId,
            Printer = jobInfo1.PrinterName,
            MachineName = jobInfo1.MachineName,
            UserName = jobInfo1.UserName,
            Document = jobInfo1.Document,
            DataType = jobInfo1.Datatype,
            StatusDescription = jobInfo1.StatusDesc,
            Status = Job.ConvertStatus(jobInfo1.Status),
            Priority = jobInfo1.Priority,
            Position = jobInfo1.Position,
            TotalPages = jobInfo1.TotalPages,
            PagesPrinted = jobInfo1.PagesPrinted,
            Submitted = jobInfo1.Submitted.ToDateTime(),
            Level = WinSpoolConstants.JOB_INFO_1
        };
        return return_value;
    }
    public uint GetJobInfoLevel()
    {
        return WinSpoolConstants.JOB_INFO_1;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(JobInfo1));
    }
}
[SupportedOSPlatform("Windows")]
internal sealed class JobInfo2Builder(bool includeDevMode_ = false) : IJobInfoBuilder
{
    /// <summary>
    /// Device mode data is copied only on request, since it adds work for every job and is null
    /// when the spooler gives none.
    /// </summary>
    public bool IncludeDevMode { get; set; } = includeDevMode_;
    public Job Create(IntPtr ptr_)
    {
        var jobInfo2 = (JobInfo2)Marshal.PtrToStructure(ptr_, typeof(JobInfo2))!;
        var return_value = new Job
        {
            Id = jobInfo2.JobId,
            Printer = jobInfo2.PrinterName,
            MachineName = jobInfo2.MachineName,
            UserName = jobInfo2.UserName,
            Document = jobInfo2.Document,
            NotifyName = jobInfo2.NotifyName,
            DataType = jobInfo2.Datatype,
            PrintProcessor = jobInfo2.PrintProcessor,
            Parameters = jobInfo2.Parameters,
            DriverName = jobInfo2.DriverName,
            DeviceMode = IncludeDevMode && jobInfo2.DevMode != IntPtr.Zero
                ? new DeviceMode(jobInfo2.DevMode)
                : null,
            StatusDescription = jobInfo2.StatusDesc,
            Status = Job.ConvertStatus(jobInfo2.Status),
            Priority = jobInfo2.Priority,
            Position = jobInfo2.Position,
            StartTime = jobInfo2.StartTime,
            UntilTime = jobInfo2.UntilTime,
            TotalPages = jobInfo2.TotalPages,
            Size = jobInfo2.Size,
            Submitted = jobInfo2.Submitted.ToDateTime(),
            Time = jobInfo2.Time,
            PagesPrinted = jobInfo2.PagesPrinted,
            Level = WinSpoolConstants.JOB_INFO_2
        };
        return return_value;
    }
    public uint GetJobInfoLevel()
    {
        return WinSpoolConstants.JOB_INFO_2;
    }
    public int GetStructSize()
    {
        return Marshal.SizeOf(typeof(JobInfo2));
    }
}
