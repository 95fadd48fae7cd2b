namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    /// <summary>
    /// The print server's capabilities could not be determined, so a capability-dependent choice
    /// cannot be made.
    /// </summary>
    public class CapabilitiesUnknownException : Exception
    {
        public CapabilitiesUnknownException(string message) : base(message)
        {
        }
    }
}
