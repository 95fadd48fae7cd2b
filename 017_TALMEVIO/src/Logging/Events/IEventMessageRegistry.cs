/*
 * Registers event messages in batches and looks them up by id or all together.
 */
namespace TALMEVIO.Logging.Events
{
    using System.Collections.Generic;

    public interface IEventMessageRegistry
    {
        void Register(params IEventMessage[] messages);
        IEventMessage GetEventMessage(int eventId);
        IEnumerable<IEventMessage> GetEventMessages();
    }
}
