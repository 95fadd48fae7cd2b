/*
 * Asynchronously yields a VPSX URI, or null.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IVpsxUriProvider
    {
        Task<Uri?> GetUriAsync();
    }
}
