/*
 * Exposes shutdown state and countdown, starts shutdown, accepts tasks to track, and raises
 * ShuttingDown with a ShutdownPendingEvent.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Lifetime;

public interface IShutdownService
{
    bool IsShuttingDown { get; }
    int SecondsRemaining { get; }
    Task StartShutdownAsync();

    void RegisterShutdownTask(System.Threading.Tasks.Task task);

    event System.EventHandler<ShutdownPendingEvent> ShuttingDown;
}
