using System.ServiceProcess;

namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// A change of a Windows desktop session (logon, logoff, lock, switch...) sent to its user service.
    /// </summary>
    public class SessionChange
    {
        public SessionChangeReason Reason { get; set; }

        public int SessionId { get; set; }
    }
}
