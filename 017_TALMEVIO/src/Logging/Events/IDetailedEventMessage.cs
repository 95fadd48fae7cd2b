namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// An event message that is logged together with details of type <typeparamref name="TDetails"/>.
    /// </summary>
    /// <typeparam name="TDetails">The type of object that contains event-specific information that is logged.</typeparam>
    public interface IDetailedEventMessage<TDetails> : IEventMessage
    {
    }
}
