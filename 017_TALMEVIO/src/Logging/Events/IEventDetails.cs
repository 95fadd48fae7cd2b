namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// Defines an interface for providing event details of type <typeparamref name="TDetails"/>
    /// </summary>
    /// <typeparam name="TDetails">The type of object that contains event-specific information that is logged.</typeparam>
    public interface IEventDetails<out TDetails>
    {
        /// <summary>
        /// Gets the event detail that is logged.
        /// </summary>
        TDetails Details { get; }
    }
}
