namespace TALMEVIO.Win32;

/// <summary>
/// PRINTER_NOTIFY_TYPE and JOB_NOTIFY_TYPE, the WORD that says whether a notification entry
/// describes a printer or a job.
/// </summary>
internal enum PrinterOrJobNotifyType : ushort
{
    Printer = 0x00,
    Job = 0x01,
}
