using System.Net;
using System.Net.Sockets;
using System.Text;
using TALMEVIO.Net;
using TALMEVIO.SNMP;
using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.Messages.V3;
using TALMEVIO.SNMP.MIB;
using TALMEVIO.SNMP.Privacy;

namespace TALMEVIO.SNMP.Tests;

public class SnmpTests
{
    private static readonly OID SysDescr0 = new(MIB_II.sysDescr(), 0);

    private static TestAgent PrinterAgent() => new TestAgent()
        .Set(SysDescr0, new OctetString("Test printer"))
        .Set(new OID(MIB_II.sysObjectID(), 0), new OID([1, 3, 6, 1, 4, 1, 11, 2, 3, 9, 1]))
        .Set(new OID(MIB_II.sysContact(), 0), new OctetString("admin"))
        .Set(new OID(MIB_II.sysLocation(), 0), new OctetString("floor 2"))
        .Set(HostResources.hrDeviceType(1), HostResources.hrDevicePrinter())
        .Set(HostResources.hrDeviceType(2), HostResources.hrDeviceNetwork())
        .Set(HostResources.hrDeviceDescr(1), new OctetString("Test LaserJet"))
        .Set(HostResources.hrDeviceDescr(2), new OctetString("Ethernet"))
        .Set(HostResources.hrPrinterStatus(1), new Integer32(3));

    [Theory]
    [InlineData(Version.V1)]
    [InlineData(Version.V2c)]
    public async Task CommunityGetGetNextAndTableWalk(Version version)
    {
        using var agent = PrinterAgent();
        using var session = new SNMP_Session(IPAddress.Loopback, new CommunityBasedConfig(version, "public") { TransportConfig = agent.Transport() });

        Assert.Equal("Test printer", (await session.Get(SysDescr0)).Variables[0].Value.ToString());
        Assert.Equal(SysDescr0, (await session.GetNext(MIB_II.sysDescr())).Variables[0].OID);

        var table = await session.GetTable(HostResources.hrDeviceTable(), HostResources.hrDeviceTypeCol, HostResources.hrDeviceDescrCol);
        Assert.Equal(new[] { "Test LaserJet", "Ethernet" }, table.Select(row => row[1].Value.ToString()));
        Assert.Equal(HostResources.hrDevicePrinter(), table[0][0].Value);

        // A missing object: v1 answers noSuchName, v2c binds noSuchInstance.
        var missing = new OID(MIB_II.sysName(), 0);
        if (version == Version.V1)
            Assert.Equal(ErrorStatus.NoSuchName, (await Assert.ThrowsAsync<SNMPException>(() => session.Get(missing))).ErrorStatus);
        else
            Assert.IsType<NoSuchInstance>((await session.Get(missing)).Variables[0].Value);
    }

    [Theory]
    [InlineData(AuthenticationProtocol.MD5, PrivacyProtocol.DES)]
    [InlineData(AuthenticationProtocol.SHA1, PrivacyProtocol.TripleDES)]
    [InlineData(AuthenticationProtocol.SHA256, PrivacyProtocol.AES128)]
    [InlineData(AuthenticationProtocol.SHA512, PrivacyProtocol.AES256)]
    public async Task V3AuthPrivGetGetNextAndTableWalk(AuthenticationProtocol auth, PrivacyProtocol priv)
    {
        USMConfig User(string authPass) => new(Encoding.UTF8.GetBytes("printer"), auth, Encoding.UTF8.GetBytes(authPass), priv, Encoding.UTF8.GetBytes("priv-secret"));
        using var agent = PrinterAgent();
        agent.User = User("auth-secret");

        var config = User("auth-secret");
        config.TransportConfig = agent.Transport();
        using (var session = new SNMP_Session(IPAddress.Loopback, config))
        {
            Assert.Equal("Test printer", (await session.Get(SysDescr0)).Variables[0].Value.ToString());
            Assert.Equal(SysDescr0, (await session.GetNext(MIB_II.sysDescr())).Variables[0].OID);
            Assert.Equal(2, (await session.GetTableColumn(HostResources.hrDeviceDescr())).Count);
        }

        var wrong = User("wrong-secret");
        wrong.TransportConfig = agent.Transport();
        using (var session = new SNMP_Session(IPAddress.Loopback, wrong))
        {
            var e = await Assert.ThrowsAsync<USMException>(() => session.Get(SysDescr0));
            Assert.Contains("authentication failed", e.Message);
        }
    }

    [Theory]
    [InlineData(new byte[] { 0x00, 0x00 }, SNMP_PrinterErrorsDetected.None)]
    [InlineData(new byte[] { 0x80 }, SNMP_PrinterErrorsDetected.printer_LowPaper)]
    [InlineData(new byte[] { 0x40 }, SNMP_PrinterErrorsDetected.printer_InputMediaIsEmpty | SNMP_PrinterErrorsDetected.error_Other)]
    [InlineData(new byte[] { 0x0C, 0x80 }, SNMP_PrinterErrorsDetected.printer_OutputMediaLeftOpen | SNMP_PrinterErrorsDetected.printer_InputMediaJam
        | SNMP_PrinterErrorsDetected.printer_OutOfPaper | SNMP_PrinterErrorsDetected.error_Other)]
    [InlineData(new byte[] { 0x00, 0x08 }, SNMP_PrinterErrorsDetected.printer_OutputMediaIsFull | SNMP_PrinterErrorsDetected.error_Other)]
    public async Task PrinterStatusIsDecoded(byte[] errorState, SNMP_PrinterErrorsDetected expected)
    {
        // The printer is row 2 of hrPrinterTable; the row is found by a GetNext.
        using var agent = new TestAgent()
            .Set(HostResources.hrDeviceStatus(2), new Integer32(5))
            .Set(HostResources.hrPrinterStatus(2), new Integer32(3))
            .Set(HostResources.hrPrinterDetectedErrorState(2), new OctetString(errorState));
        using var printer = new SNMP_Printer(IPAddress.Loopback, new CommunityBasedConfig(Version.V2c, "public") { TransportConfig = agent.Transport() });

        SNMP_PrinterStatus status = await printer.GetPrinterStatusAsync();

        Assert.Equal(HostResources.DeviceStatus.Down, status.DeviceStatus);
        Assert.Equal(HostResources.PrinterStatus.Idle, status.PrinterStatus);
        Assert.Equal(expected, status.ErrorsDetected);
    }

    [Fact]
    public async Task RequestAfterTimeoutGetsItsOwnResponse()
    {
        using var agent = PrinterAgent();
        agent.Community = "private"; // the first request goes unanswered
        using var session = new SNMP_Session(IPAddress.Loopback, new CommunityBasedConfig(Version.V2c, "public")
        {
            TransportConfig = new UDPTransportConfig { Port = agent.Port, Timeout = 500, MaxRetries = 1 }
        });

        await Assert.ThrowsAsync<TimeoutException>(() => session.Get(SysDescr0));
        agent.Community = "public";

        Assert.Equal("Test printer", (await session.Get(SysDescr0)).Variables[0].Value.ToString());
    }

    [Fact]
    public void TripleDesDecryptsZeroPaddedScopedPdu()
    {
        // An agent's ciphertext: the scoped PDU padded with zeros to whole blocks, no padding block.
        byte[] key = Enumerable.Range(1, 32).Select(i => (byte)(i * 7)).ToArray();
        byte[] salt = { 0, 0, 0, 1, 0, 0, 0, 2 };
        var engine = new USMDiscoveryData { EngineID = Convert.FromHexString("80001F880474657374"), EngineBoots = 1, EngineTime = 1 };
        var config = new USMConfig(Encoding.ASCII.GetBytes("user"), AuthenticationProtocol.MD5, Encoding.ASCII.GetBytes("auth-secret"),
            PrivacyProtocol.TripleDES, key, privIsPreLocalized_: true);
        var scoped = new ScopedPDU { ContextEngineID = engine.EngineID, ContextName = Array.Empty<byte>() };
        scoped.PDU = new GetRequest(1, SysDescr0);
        using var des = System.Security.Cryptography.TripleDES.Create();
        des.Key = key[..24];
        byte[] iv = salt.Select((b, i) => (byte)(b ^ key[24 + i])).ToArray();
        var msg = new SNMPv3Message { EncryptedPDU = new OctetString(des.EncryptCbc(scoped.ToByteArray(8), iv, System.Security.Cryptography.PaddingMode.None)) };
        msg.SecurityParameters.PrivacyParameters = salt;

        new TripleDESEncryptor(config, new MD5Authenticator(config, engine.EngineID), engine).Decrypt(msg);

        Assert.Equal(SysDescr0, ((PDU)msg.ScopedPDU.PDU).VarBindList.Variables[0].OID);
    }

    [Fact]
    public async Task PrinterScanFindsPrinterInRange()
    {
        using var agent = PrinterAgent()
            .Set(PrinterMIB.prtInterpreterLangFamily(1).Append(1), new Integer32(5))
            .Set(PrinterMIB.prtInterpreterLangFamily(1).Append(2), new Integer32(47))
            .Set(PrinterMIB.prtInputName(1).Append(1), new OctetString("Tray 1"))
            .Set(PrinterMIB.prtInputDescription(1).Append(1), new OctetString("Main tray"))
            .Set(PrinterPortMonitorMIB.ppmPrinterIEEE1284DeviceId(1), new OctetString("MFG:Test;MDL:LaserJet 1;CMD:PJL,PCLXL;"))
            .Set(PrinterPortMonitorMIB.ppmPortServiceNameOrURI(1).Append(1), new OctetString("ipp://127.0.0.1/ipp/print"))
            .Set(PrinterPortMonitorMIB.ppmPortProtocolType(1).Append(1), new Integer32(44));
        var scan = new PrinterScan
        {
            ScanConfig = new CommunityBasedConfig(Version.V2c, "public") { TransportConfig = agent.Transport() },
            DetailsConfig = new CommunityBasedConfig(Version.V2c, "public") { TransportConfig = agent.Transport() }
        };

        var results = await scan.FindPrinters(new IPAddressRange { Start = IPAddress.Loopback, Stop = IPAddress.Loopback });

        PrinterScanResult result = Assert.Single(results);
        Assert.Equal(PrinterScanResult.ResultType.DefinitelyAPrinter, result.Result);
        NetworkPrinter p = result.NetworkPrinter;
        Assert.Equal(("Test LaserJet", "admin", "floor 2", "public"), (p.MakeAndModel, p.Contact, p.Location, p.SnmpCommunity));
        Assert.Equal("LaserJet 1", p.IEEE1284DeviceID.Model);
        Assert.True(p.IsPjlSupported && p.IsPcl6Supported && !p.IsPostScriptSupported);
        Assert.Equal(new[] { "Tray 1" }, p.Trays);
        Assert.Equal("ipp://127.0.0.1/ipp/print", p.IppURI);
    }

    [Fact]
    public async Task PortCheckTellsOpenFromRefused()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Assert.Equal(PortScanResult.PortIsOpen, await PrinterScan.IsPortOpen(IPAddress.Loopback, port));
        listener.Stop();
        Assert.Equal(PortScanResult.ConnectionRefused, await PrinterScan.IsPortOpen(IPAddress.Loopback, port));
    }

    [Theory]
    [InlineData(AuthenticationProtocol.MD5, "526F5EED9FCCE26F8964C2930787D82B")]
    [InlineData(AuthenticationProtocol.SHA1, "6695FEBC9288E36282235FC7151F128497B38F3F")]
    public void KeyLocalizationMatchesRfc3414(AuthenticationProtocol auth, string localizedKey)
    {
        // RFC 3414 A.3: password "maplesyrup", engine ID 00..02
        byte[] engineId = Convert.FromHexString("000000000000000000000002");
        byte[] password = Encoding.ASCII.GetBytes("maplesyrup");
        var config = new USMConfig(Encoding.ASCII.GetBytes("user"), auth, password, PrivacyProtocol.None, null);
        IAuthenticator authenticator = auth == AuthenticationProtocol.MD5 ? new MD5Authenticator(config, engineId) : new SHA1Authenticator(config, engineId);

        Assert.Equal(localizedKey, Convert.ToHexString(authenticator.PasswordToKey(password, engineId)));
    }

    [Theory]
    [InlineData("integer", "0202FF7F")]
    [InlineData("gauge", "42050080000000")]
    [InlineData("counter64", "46050100000000")]
    [InlineData("oid", "06072B06010401950B")]
    [InlineData("ip", "40047F000001")]
    [InlineData("boolean", "0101FF")]
    [InlineData("message", "302602010104067075626C6963A019020101020100020100300E300C06082B060102010101000500")]
    public void BerRoundTrip(string kind, string hex)
    {
        IBERValue value = kind switch
        {
            "integer" => new Integer32(-129),
            "gauge" => new Gauge32(0x80000000),
            "counter64" => new Counter64(0x100000000),
            "oid" => new OID([1, 3, 6, 1, 4, 1, 2699]),
            "ip" => new IpAddress { Value = IPAddress.Loopback },
            "boolean" => new TALMEVIO.SNMP.BER.Boolean { Value = true },
            _ => new CommunityBasedMessage(Version.V2c, "public", new GetRequest(1, SysDescr0)),
        };
        byte[] bytes = Convert.FromHexString(hex);

        Assert.Equal(hex, Convert.ToHexString(value.ToByteArray()));
        IBERValue decoded = BERCodec.Read(bytes);
        Assert.Equal(hex, Convert.ToHexString(decoded.ToByteArray()));
        Assert.Equal(value.ToString(), decoded.ToString());
    }

    [Theory]
    [InlineData("3005020100", typeof(BERException))]            // content longer than the packet
    [InlineData("3003020200000000", typeof(BERException))]      // entry runs past the end of its sequence
    [InlineData("300406022B86", typeof(BERException))]          // OID sub-identifier cut short
    [InlineData("3085000000000102", typeof(BERException))]      // 5-octet length field
    [InlineData("30080201010201003000", typeof(PDUFormatException))] // community is not an OCTET STRING
    public void MalformedPacketIsRefused(string hex, Type expected)
    {
        var msg = new CommunityBasedMessage();
        Assert.IsType(expected, Record.Exception(() => msg.Read(Convert.FromHexString(hex))));
    }
}

internal static class OidExtensions
{
    public static OID Append(this OID oid, uint arc) => new(oid, arc);
}
