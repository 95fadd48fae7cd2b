/*
 * Holds LRSQ queue settings and finds the IPP-to-LRSQ mapping for an IPP printer URL. The
 * constructor sets defaults, including an nlrsq.exe path under the application base directory.
 * After binding fills ServerAndPortMap, Init must run to build the private lookup keyed by
 * normalized server and port. GetServerPortMapping normalizes the printer URL the same way and
 * looks it up, returning null when nothing matches or the URL cannot be parsed. Both sides
 * normalize to a lowercase host and use port 631 when none is given, so their keys compare equal.
 */
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class TALMEVIOQueueConfiguration
{
    public string? Path { get; set; }
    public string? ParmFile { get; set; }

    public bool? Encrypt { get; set; }
    public bool? Compress { get; set; }

    public string? DefaultServer { get; set; }
    public string? DefaultAltServer { get; set; }
    public int? DefaultPort { get; set; }
    public int? DefaultAltPort { get; set; }

    public int? ConnectionTimeout { get; set; }
    public int? ReceiveTimeout { get; set; }
    public int? SendTimeout { get; set; }

    /// <summary>
    /// The bound list; only entries that Init copies into _serverPortMap are used for lookups.
    /// </summary>
    public List<IPPToTALMEVIOQueueConfiguration> ServerAndPortMap { get; set; }

    /// <summary>
    /// Filled only by Init, so lookups made before Init find nothing.
    /// </summary>
    private Dictionary<IppServerAndPort, IPPToTALMEVIOQueueConfiguration> _serverPortMap;

    public TALMEVIOQueueConfiguration()
    {
        // Encrypt and Compress start true, and no default server or port is set.
        Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LRSQ", "nlrsq.exe");

        Encrypt = true;
        Compress = true;

        DefaultServer = null;
        DefaultPort = null;

        ServerAndPortMap = new List<IPPToTALMEVIOQueueConfiguration>();

        _serverPortMap = new Dictionary<IppServerAndPort, IPPToTALMEVIOQueueConfiguration>();
    }

    public void Init(ILogger logger)
    {
        foreach (var mapping in ServerAndPortMap)
        {
            try
            {
                var ipp = new IppServerAndPort(mapping);
                // The first entry for a given server and port wins; later duplicates only log a
                // warning.
                if (!_serverPortMap.ContainsKey(ipp))
                {
                    _serverPortMap[ipp] = mapping;
                }
                else
                {
                    logger.LogWarning(ipp.ServerAndPort + " was specified in an IPP to LRSQ URL mapping more than once");
                }
            }
            catch (Exception e)
            {
                // An entry whose server is null or empty after stripping is skipped with an error,
                // and the remaining entries are still loaded.
                logger.LogError(e, "Invalid IPP to LRSQ mapping");
            }
        }
    }

    public IPPToTALMEVIOQueueConfiguration? GetServerPortMapping(ILogger logger, string ippUrl)
    {
        IPPToTALMEVIOQueueConfiguration? mapping = null;

        try
        {
            var ipp = new IppServerAndPort(ippUrl);
            if (!_serverPortMap.TryGetValue(ipp, out mapping))
            {
                logger.LogWarning("No matching IPP to LRSQ URL mapping for URL base " + ipp.ServerAndPort);
            }
        }
        catch (Exception e)
        {
            // A relative or malformed URL makes the Uri constructor throw, and the method returns
            // null.
            logger.LogError(e, "Invalid IPP printer URL " + ippUrl);
        }

        return mapping;
    }

    private class IppServerAndPort
    {
        public string? Server { get; private set; }
        public int Port { get; private set; }

        public string ServerAndPort { get; }

        public IppServerAndPort(IPPToTALMEVIOQueueConfiguration mapping)
        {
            Server = mapping.IppServer;

            var start = Server.IndexOf("//", StringComparison.Ordinal);
            if (start != -1)
            {
                Server = Server.Substring(start + 2);
            }

            Server = Server.ToLowerInvariant();

            if (string.IsNullOrEmpty(Server))
            {
                throw new ArgumentException("Server must be specified");
            }

            // 631 is the standard IPP port.
            Port = mapping.IppPort.GetValueOrDefault(631);

            ServerAndPort = $"{Server}:{Port}";
        }

        public IppServerAndPort(string uri)
        {
            var u = new Uri(uri);
            Server = u.Host;
            Port = u.Port;

            Server = Server.ToLowerInvariant();

            if (Port == -1 || u.IsDefaultPort) // -1 if not specified, need to check IsDefaultPort too in case port was explicitly specified to default port
            {
                Port = 631;
            }

            ServerAndPort = $"{Server}:{Port}";
        }

        /// <summary>
        /// Compares the combined string case-insensitively. Both constructors already lowercase the
        /// host, so the hash in GetHashCode stays consistent with this comparison.
        /// </summary>
        public override bool Equals(object? obj)
        {
            var other = obj as IppServerAndPort;
            return other != null && ServerAndPort.Equals(other.ServerAndPort, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ServerAndPort.GetHashCode();
        }
    }
}
