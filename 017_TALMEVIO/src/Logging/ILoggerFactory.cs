/*
 * Hands out loggers by name, by type or as one global logger, and shuts logging down.
 */
namespace TALMEVIO.Logging
{
    using System;

    public interface ILoggerFactory
    {
        ILogger GetLogger(string name_);
        ILogger GetLogger(Type t_);
        ILogger GetGlobalLogger();
        void Shutdown();
    }
}
