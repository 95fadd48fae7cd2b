/*
 * Classifies how authentication configuration changed, including not at all.
 */
using TALMEVIO.PersonalPrint.Service.Security;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

public enum AuthConfigChangeType
{
    MethodChanged,
    AuthorityChanged,
    AuthReqsChanged,
    NothingChanged
}
