using System.Xml;
using System.Xml.Serialization;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Reads printer commands stored as XML (print server).
/// </summary>
internal class XmlPolicyCommandsSerializer : IPolicyCommandsSerializer
{
    private static readonly XmlSerializer Serializer = new(typeof(PolicyPrinterCommands));

    public string FileFormat => "xml";

    public Task<PolicyPrinterCommands?> ReadPolicyCommandsAsync(Stream stream)
    {
        using var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
        return Task.FromResult(Serializer.Deserialize(reader) as PolicyPrinterCommands);
    }
}
