using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// Holds the event messages of one library or service by EventId. Each message registers
    /// itself when it is constructed; a second message with an EventId already registered is
    /// rejected, so IDs stay unique.
    /// </summary>
    public class EventMessageRegistry : IEventMessageRegistry
    {
        private readonly Dictionary<int, IEventMessage> _messages = new Dictionary<int, IEventMessage>();
        private readonly object _syncLock = new object();

        public void Register(params IEventMessage[] messages)
        {
            ArgumentNullException.ThrowIfNull(messages, nameof(messages));

            lock (_syncLock)
            {
                // All messages are checked before any is added, so a rejected call registers
                // nothing.
                HashSet<int> ids = new HashSet<int>();
                foreach (IEventMessage message in messages)
                {
                    ArgumentNullException.ThrowIfNull(message, nameof(messages));
                    if (_messages.ContainsKey(message.EventId) || !ids.Add(message.EventId))
                    {
                        throw new ArgumentException($"Event ID {message.EventId} is already registered", nameof(messages));
                    }
                }
                foreach (IEventMessage message in messages)
                {
                    _messages.Add(message.EventId, message);
                }
            }
        }

        /// <summary>
        /// Returns null when no message has the given EventId.
        /// </summary>
        public IEventMessage GetEventMessage(int eventId)
        {
            lock (_syncLock)
            {
                IEventMessage message;
                return _messages.TryGetValue(eventId, out message) ? message : null;
            }
        }

        /// <summary>
        /// A snapshot ordered by EventId.
        /// </summary>
        public IEnumerable<IEventMessage> GetEventMessages()
        {
            lock (_syncLock)
            {
                return _messages.Values.OrderBy(m => m.EventId).ToList();
            }
        }
    }
}
