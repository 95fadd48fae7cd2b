namespace TALMEVIO.Win32.Print;

/// <summary>
/// The JOB_CONTROL_* commands of SetJob. Some commands have a second name.
/// </summary>
public enum JobControl : uint
{
    Pause = 1,
    Resume = 2,
    Cancel = 3,
    JOB_CONTROL_CANCEL = Cancel,
    Restart = 4,
    Delete = 5,
    JOB_CONTROL_DELETE = Delete,
    SentToPrinter = 6,
    LastPageEjected = 7,
    Retain = 8,
    Release = 9,
}
