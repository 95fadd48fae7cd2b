/*
 * Names standard or URL-safe Base64, with Unknown as the zero default.
 */
namespace TALMEVIO.Util.Validation
{
    public enum Base64Variant
    {
        Unknown = 0x00,
        Base64 = 0x01,
        Base64Url = 0x02
    }
}
