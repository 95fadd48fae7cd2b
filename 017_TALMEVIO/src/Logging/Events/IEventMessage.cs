/*
 * Describes one log event: its level, numeric id, message text, and text on its meaning,
 * arguments, and system and required actions.
 */
namespace TALMEVIO.Logging.Events
{
    using System.Collections.Generic;

    public interface IEventMessage
    {
        Level Level { get; }
        int EventId { get; }
        string Message { get; }
        string MessageMeaning { get; }
        IEnumerable<string> ArgumentMeanings { get; }
        string SystemAction { get; }
        string RequiredAction { get; }
    }
}
