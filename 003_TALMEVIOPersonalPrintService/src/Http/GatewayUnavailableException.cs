using System;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    /// <summary>
    /// The Gateway could not be reached (discovery or a hub connection failed).
    /// </summary>
    public class GatewayUnavailableException : Exception
    {
        public GatewayUnavailableException(string message) : base(message)
        {
        }

        public GatewayUnavailableException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
