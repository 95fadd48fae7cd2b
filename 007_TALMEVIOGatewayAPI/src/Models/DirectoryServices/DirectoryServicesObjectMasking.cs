using TALMEVIO.Gateway.API.Models.Generic;

namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// Paged query over directory services objects.
    /// </summary>
    public class DirectoryServicesObjectMasking : PagingInfo
    {
    }
}
