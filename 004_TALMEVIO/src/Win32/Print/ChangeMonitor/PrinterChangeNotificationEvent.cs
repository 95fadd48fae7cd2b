using System.Collections.Generic;

namespace TALMEVIO.Win32.Print.ChangeMonitor;

/// <summary>
/// Describes a call to the
/// <see cref="IPrintSpoolerChangeNotificationCallback.NotifyForChange"/>
/// method.
/// </summary>
public class PrinterChangeNotificationEvent : System.EventArgs
{
    /// <summary>
    /// If something went wrong with the callback, this property is
    /// not null.
    /// </summary>
    public System.Exception? Exception { get; set; }

    /// <summary>
    /// Determines whether the other properties of this
    /// object are filled with printer information.
    /// </summary>
    public bool HasData { get; set; }

    /// <summary>
    /// The changes since the last callback.
    /// </summary>
    public PrinterChangeFilter Changes { get; set; }

    /// <summary>
    /// May contain printer information.
    /// </summary>
    public List<PrinterInfo>? Printers { get; set; }

    /// <summary>
    /// May contain job information.
    /// </summary>
    public List<Job>? Jobs { get; set; }

    /// <summary>
    /// May contain driver information.
    /// </summary>
    public DriverInfo? Driver { get; set; }
}
