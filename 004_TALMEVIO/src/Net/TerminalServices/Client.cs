/*
 * Holds one terminal-services client's connection details, such as names, address, display
 * resolution and color depth, build and product ids, and buffer settings, as plain settable
 * properties with no checks, and renders a short summary for logs.
 */
using System.Globalization;
using System.Net;
using TALMEVIO.Win32;

namespace TALMEVIO.Net.TerminalServices;

public class Client
{
    public string ClientName { get; set; }
    public string Domain { get; set; }
    public string UserName { get; set; }
    public string WorkDirectory { get; set; }
    public string InitialProgram { get; set; }
    public EncryptionLevel EncryptionLevel { get; set; }
    public AddressFamily ClientAddressFamily { get; set; }
    public IPAddress ClientAddress { get; set; }
    public ushort HorizontalResolution { get; set; }
    public ushort VerticalResolution { get; set; }
    public ColorDepth ColorDepth { get; set; }
    public string ClientDirectory { get; set; }
    public ulong ClientBuildNumber { get; set; }
    public ulong ClientHardwareId { get; set; }
    public ushort ClientProductId { get; set; }
    public ushort OutBufCountHost { get; set; }
    public ushort OutBufCountClient { get; set; }
    public ushort OutBufLength { get; set; }
    public string DeviceId { get; set; }

    public override string ToString()
    {
        // Doubled braces print literal braces. Only the user, client name, domain and address
        // fields appear, formatted with the current culture, and null properties print as empty
        // text.
        return string.Format(CultureInfo.CurrentCulture, "WtsClient {{UserName: {0} ClientName {1}, Domain: {2}: ClientAddress: {3}, ClientAddressFamily {4}}}", UserName, ClientName, Domain, ClientAddress, ClientAddressFamily);
    }
}
