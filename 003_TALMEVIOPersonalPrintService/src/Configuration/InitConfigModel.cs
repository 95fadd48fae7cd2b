/*
 * Bindable lists of printers to add and remove, plus a flag to keep the port monitor.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class InitConfigModel
{
    public List<string>? PrintersToAdd { get; set; }

    public List<string>? PrintersToRemove { get; set; }

    public bool KeepPortMonitor { get; set; }
}
