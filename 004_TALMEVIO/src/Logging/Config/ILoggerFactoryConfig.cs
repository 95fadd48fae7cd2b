namespace TALMEVIO.Logging.Config;

/// <summary>
/// An interface used by logging extension libraries to load configuration from an external source.
/// </summary>
interface ILoggerFactoryConfig
{
    /// <summary>
    /// Creates a new <see cref="ILoggerFactory"/> from external configuration.
    /// </summary>
    /// <returns>A new, reconfigured <see cref="ILoggerFactory"/>.</returns>
    /// <remarks>
    /// The <see cref="ILoggerFactory"/> returned should contain all of the settings read from the configuration source, but will not replace any
    /// active logging infrastructure already in place within the program.  When the caller is done with the reconfigured <see cref="ILoggerFactory"/>,
    /// it is their responsibility to replace the equivalent old logging infrastructure with the new.
    /// </remarks>
    /// <exception cref="LoggerFactoryConfigFileException">
    /// Thrown in response to any interim exception (listed below) while attempting to read and/or create the new factory.
    /// <see cref="LoggerFactoryConfigFileException.InnerException"/> will carry the interim exception details.
    /// </exception>
    /// <exception cref="System.IO.IOException">In response to an I/O failure or disk error while attempting to read the external configuration.</exception>
    /// <exception cref="System.Xml.XmlException">
    ///     If the external configuration provider is XML based, and the XML content is malformed.<br/>
    ///     XmlException members (<see cref="System.Xml.XmlException.LineNumber"/>, <see cref="System.Xml.XmlException.LinePosition"/>, etc.)
    ///     can be used to identify the problem locations.
    /// </exception>
    /// <exception cref="System.Security.SecurityException">Thrown to indicate security violations while reading external configuration.</exception>
    ILoggerFactory CreateFactory();

    /// <summary>
    /// Checks whether or not monitoring is enabled
    /// </summary>
    bool IsMonitoringEnabled { get; }
}
