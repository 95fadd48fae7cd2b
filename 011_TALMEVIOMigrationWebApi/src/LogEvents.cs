using TALMEVIO.Logging;
using TALMEVIO.Logging.Events;

namespace TALMEVIO.Migration.WebApi
{
    /// <summary>
    /// Defines registered log events that are used by this service.
    /// </summary>
    public sealed class LogEvents : EventMessageRegistry
    {
        /// <summary>
        /// Private so that Instance is the only registry; every event object is built once here and
        /// bound to it.
        /// </summary>
        private LogEvents()
        {
            // The three generic arguments match the placeholders {0}, {1} and {2} in order, so a
            // change to either side must change both.
            ServiceClientSendingRequest = new EventMessage<string, string, int>(this, Level.DEBUG, 0x01000001, "SENDING REQUEST TO SERVICE - METHOD({0}) URI({1}) ACTIVE-REQUESTS({2})",
                "A request is being sent to the web service.",
                "The HTTP method from the request.",
                "The URI of the request.",
                "The number of currently active requests that are currently outstanding, including this new request.",
                "None.",
                "None.");
            // TIME is a long, so a value such as 1500 means the request took one and a half
            // seconds.
            ServiceClientRequestComplete = new EventMessage<string, string, long>(this, Level.DEBUG, 0x01000002, "REQUEST COMPLETE - METHOD({0}) URI({1}) TIME({2})",
                "A request to the service has completed.",
                "The HTTP method from the request.",
                "The URI of the request.",
                "The number of milliseconds that it took for the request to complete.",
                "None.",
                "None.");
        }

        /// <summary>
        /// Event that indicates a request is about to be sent through a service client.
        /// </summary>
        public EventMessage<string, string, int> ServiceClientSendingRequest { get; }

        /// <summary>
        /// Event that indicates a request through the service client is complete.
        /// </summary>
        public EventMessage<string, string, long> ServiceClientRequestComplete { get; }

        /// <summary>
        /// Readonly singleton instance for the service events.
        /// </summary>
        public static LogEvents Instance { get; } = new LogEvents();
    }
}
