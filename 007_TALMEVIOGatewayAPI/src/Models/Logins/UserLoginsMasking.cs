using TALMEVIO.Gateway.API.Models.Generic;

namespace TALMEVIO.Gateway.API.Models.Logins
{
    /// <summary>
    /// Paged query over user and device logins.
    /// </summary>
    public class UserLoginsMasking : PagingInfo
    {
    }
}
