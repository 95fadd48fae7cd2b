using System.ServiceProcess;

namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// The desktop session of this user service changed (see <see cref="SessionChange"/>).
    /// </summary>
    public class SessionChangedEvent : EventArgs
    {
        public SessionChangeReason Reason { get; set; }
    }
}
