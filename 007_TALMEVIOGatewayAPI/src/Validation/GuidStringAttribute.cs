using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Validation
{
    /// <summary>
    /// Validates that a string property holds a GUID; null and empty pass.
    /// </summary>
    public class GuidStringAttribute : GuidValidationAttribute
    {
    }
}
