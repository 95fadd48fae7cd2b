/*
 * A log handler's configuration entry. It exposes the handler's name, log, level and run-mode
 * restrictions, loads those settings from an XmlReader, and either builds a new handler and
 * formatter from them or applies them to an existing handler.
 */
using System.Xml;
using TALMEVIO.Logging.Internal;
using TALMEVIO.Logging.Internal.Handler;
using TALMEVIO.Logging.Internal.Formatter;

namespace TALMEVIO.Logging.Config.AppConfig.Internal.Handler;

public interface IHandlerConfigElement
{
    string Name { get; }
    string Log { get; }
    string Level { get; }
    bool IsInteractiveOnly { get; }
    bool IsServiceOnly { get; }

    TALMEVIO.Logging.Internal.Handler.IHandler CreateHandler ();
    IFormatter CreateFormatter ();
    void UpdateHandler (TALMEVIO.Logging.Internal.Handler.IHandler handler_);
    void ReadFromXML (XmlReader reader_);
}
