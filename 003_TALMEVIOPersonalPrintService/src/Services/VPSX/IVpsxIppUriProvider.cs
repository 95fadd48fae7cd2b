/*
 * Holds the current VPSX IPP URI: it is read asynchronously, set synchronously (null included),
 * and offers a list of URI choices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IVpsxIppUriProvider
    {
        Task<Uri?> GetCurrentUriAsync();
        void SetCurrentUri(Uri? uri);
        Task<IEnumerable<Uri>> GetUriChoicesAsync();
    }
}
