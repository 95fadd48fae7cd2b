/*
 * Claim type identifiers for the login id, language and session id; code issuing and reading these
 * claims must use exactly these strings.
 */
using System.Security.Claims;
using System.Security.Principal;
using System.Security.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public static class TALMEVIOClaimTypes
{
    public const string LoginId = "http://www.vendor.example/schema/claims/loginid";
    public const string Language = "http://www.vendor.example/schema/claims/language";
    public const string SessionID = "http://www.vendor.example/schema/claims/sid";
}
