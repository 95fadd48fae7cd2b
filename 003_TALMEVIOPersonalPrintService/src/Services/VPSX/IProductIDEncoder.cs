/*
 * Converts a product key string into an encoded product ID string.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IProductIDEncoder
    {
        string EncodeProductIDString(string prodKey);
    }
}
