/*
 * Two login contracts. ILoginIdMethod is one way of resolving a login id for an action that needs
 * remote authentication, identified by its LoginIdMethodType. IServerXSingleSignOn attempts single
 * sign-on against a URI and returns a string.
 */
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.Gateway.API;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Serilog;
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.DirectoryServices;
using System.Runtime.Versioning;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using System.Web;
using TALMEVIO.Gateway.API;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.Net.Http.Headers;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.AspNetCore.Authentication.Negotiate;


namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public interface ILoginIdMethod
{
    /// <summary>
    /// config carries method settings as string key-value pairs, and isRetry tells the method
    /// whether this is a repeated attempt.
    /// </summary>
    Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config, bool isRetry);

    bool IsRemotelyAuthenticated { get; }

    LoginIdMethodType MethodType { get; }
}

public interface IServerXSingleSignOn
{
    Task<string> AttemptAsync(Uri uri); 
}
