namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// Defines an interface for defining events with event-specific data that is logged.
    /// </summary>
    public interface IDetailedEvent<TDetails> : IEventDetails<TDetails>
    {
        /// <summary>
        /// Event metadata paired with the typed details.
        /// </summary>
        IDetailedEventMessage<TDetails> EventMessage { get; }
    }
}
