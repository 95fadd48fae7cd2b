namespace TALMEVIO.Win32;

/// <summary>
/// The JOB_STATUS_* bits of a print job. Job.ConvertStatus casts the spooler value straight across,
/// so several bits may be set at once.
/// </summary>
[Flags]
public enum JobStatus : uint
{
    Unknown = 0,
    Paused = 0x00000001,
    Error = 0x00000002,
    Deleting = 0x00000004,
    Spooling = 0x00000008,
    Printing = 0x00000010,
    Offline = 0x00000020,
    PaperOut = 0x00000040,
    Printed = 0x00000080,
    Deleted = 0x00000100,
    BlockedDeviceQueue = 0x00000200,
    UserIntervention = 0x00000400,
    Restart = 0x00000800,
    Complete = 0x00001000,
    Retained = 0x00002000,
    RenderingLocally = 0x00004000,
}
