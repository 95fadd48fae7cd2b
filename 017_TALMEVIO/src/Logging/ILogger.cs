namespace TALMEVIO.Logging
{
    using System;
    using TALMEVIO.Logging.Internal.Handler;

    /// <summary>
    /// Messages below MinLevel are not passed on to handlers.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Gets or sets the minimum logging level of the logger, which controls when messages will be routed to <see cref="IHandler"/>s
        /// based on log <see cref="Level"/>s.
        /// </summary>
        /// <remarks>
        /// The minimum logging level of the logger is independent of the logging levels of the logging handlers.
        /// </remarks>
        Level MinLevel { set; get; }

        /// <summary>
        /// Check this before building costly log state.
        /// </summary>
        bool IsEnabled(Level level);

        /// <summary>
        /// The formatter turns the state and exception into the message text.
        /// </summary>
        void Log<TState>(Level level, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter);
    }
}
