/*
 * Ways session resolution can fail: an invalid ID or no active session; InvalidSessionId is zero.
 */
using Microsoft.Extensions.Logging;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    public enum SessionResolutionError
    {
        InvalidSessionId,
        NoActiveSessionFound
    }
}
