/*
 * A minimal job attribute set whose constructor registers only the job-uri and job-id prototypes,
 * exposed as Uri and Id. Other job attributes are not declared here.
 */
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX;

public class JobResponse : JobAttributeSet
{
    public JobResponse()
    {
        RegisterPrototypes(_prototypes);
    }

    public Uri? Uri
    {
        get => GetUri("job-uri");
        set => SetValue("job-uri", value);
    }

    public int Id
    {
        get => GetVpsxInteger("job-id");
        set => SetValue("job-id", value);
    }

    private static IAttribute[] _prototypes = new IAttribute[]
    {
        UriAttribute.Prototype("job-uri"),
        VpsxIntegerAttribute.Prototype("job-id")
    };
}
