/*
 * Pairs the privacy types allowed in output with the redactor used for other data. The second
 * constructor builds the flags from a single PrivateDataType1 value.
 */
namespace TALMEVIO.Gateway.API.Models.Privacy;

public class PrivateDataSerializerOptions
{
    public PrivacyFlags DataAllowed { get; set; }
    public IPrivateDataRedactor Redactor { get; set; }

    public PrivateDataSerializerOptions() { }
    public PrivateDataSerializerOptions(PrivateDataType1 dataAllowed, IPrivateDataRedactor redactor = null)
    {
        DataAllowed = new PrivacyFlags(dataAllowed);
        Redactor = redactor;
    }
}
