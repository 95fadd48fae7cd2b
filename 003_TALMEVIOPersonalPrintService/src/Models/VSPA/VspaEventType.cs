/*
 * Event kinds Connect, Reconnect and Disconnect; Connect is the zero default.
 */
using TALMEVIO.PersonalPrint.Service.Services.VSPA;

namespace TALMEVIO.PersonalPrint.Service.Models.VSPA
{
    public enum VspaEventType
    {
        Connect, Reconnect, Disconnect
    }
}
