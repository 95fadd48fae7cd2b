/*
 * Defines a platform-neutral print job status and maps it to and from the Win32 JobStatus enum. It
 * also defines a report that pairs a job with a status and a message. The status values are
 * distinct bits, but each mapping switch matches only exact single values.
 */
using System;
using TALMEVIO.Win32;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    /// <summary>
    /// OS-independant job status
    /// </summary>
    public enum PrintJobStatus
    {
        Unknown = 0,
        /// <summary>
        /// No status bit set: the job is fine (same value as Unknown).
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Each status is its own bit (1, 2, 4 up to 8192), so values can be OR-ed together; the
        /// conversions below translate only single values.
        /// </summary>
        Paused = 1,
        Error = 2,
        Deleting = 4,
        Spooling = 8,
        Printing = 16,
        Offline = 32,
        PaperOut = 64,
        Printed = 128,
        Deleted = 256,
        BlockedDeviceQueue = 512,
        UserIntervention = 1024,
        Restart = 2048,
        Complete = 4096,
        Retained = 8192,
    }

    public static class PrintJobStatusExtensions
    {
        /// <summary>
        /// A combined value such as Paused | Error (1 | 2 = 3) matches no arm and falls to Unknown.
        /// Ok shares the value 0 with Unknown, so it also maps to JobStatus.Unknown.
        /// </summary>
        public static JobStatus ToWindows(this PrintJobStatus status) => status switch {
            PrintJobStatus.Unknown => JobStatus.Unknown,
            PrintJobStatus.Paused => JobStatus.Paused,
            PrintJobStatus.Error => JobStatus.Error,
            PrintJobStatus.Deleting => JobStatus.Deleting,
            PrintJobStatus.Spooling => JobStatus.Spooling,
            PrintJobStatus.Printing => JobStatus.Printing,
            PrintJobStatus.Offline => JobStatus.Offline,
            PrintJobStatus.PaperOut => JobStatus.PaperOut,
            PrintJobStatus.Printed => JobStatus.Printed,
            PrintJobStatus.Deleted => JobStatus.Deleted,
            PrintJobStatus.BlockedDeviceQueue => JobStatus.BlockedDeviceQueue,
            PrintJobStatus.UserIntervention => JobStatus.UserIntervention,
            PrintJobStatus.Restart => JobStatus.Restart,
            PrintJobStatus.Complete => JobStatus.Complete,
            PrintJobStatus.Retained => JobStatus.Retained,
            _ => JobStatus.Unknown
        };

        /// <summary>
        /// JobStatus values with no arm here, and combined bits, become Unknown (0), which is
        /// indistinguishable from Ok.
        /// </summary>
        public static PrintJobStatus ToGeneric(this JobStatus status) => status switch {
            JobStatus.Unknown => PrintJobStatus.Unknown,
            JobStatus.Paused => PrintJobStatus.Paused,
            JobStatus.Error => PrintJobStatus.Error,
            JobStatus.Deleting => PrintJobStatus.Deleting,
            JobStatus.Spooling => PrintJobStatus.Spooling,
            JobStatus.Printing => PrintJobStatus.Printing,
            JobStatus.Offline => PrintJobStatus.Offline,
            JobStatus.PaperOut => PrintJobStatus.PaperOut,
            JobStatus.Printed => PrintJobStatus.Printed,
            JobStatus.Deleted => PrintJobStatus.Deleted,
            JobStatus.BlockedDeviceQueue => PrintJobStatus.BlockedDeviceQueue,
            JobStatus.UserIntervention => PrintJobStatus.UserIntervention,
            JobStatus.Restart => PrintJobStatus.Restart,
            JobStatus.Complete => PrintJobStatus.Complete,
            JobStatus.Retained => PrintJobStatus.Retained,
            _ => PrintJobStatus.Unknown
        };
    }

    /// <summary>
    /// Holds its own Status and Message next to the job. Nothing here keeps them in step with the
    /// job's Status and StatusMessage.
    /// </summary>
    public class PrintJobStatusReport
    {
        public ManagedJob PrintJob { get; set; }

        public PrintJobStatus Status { get; set; }

        public String Message { get; set; }
    }
}
