/*
 * Holds only an event type, set once at initialization.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;

namespace TALMEVIO.PersonalPrint.Service.Models.VSPA;

public class VspaEvent
{
    public VspaEventType EventType { get; init; }
}
