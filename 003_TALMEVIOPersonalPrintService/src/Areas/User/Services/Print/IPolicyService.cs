/*
 * Internal policy contract for a managed job: IsPopupNeeded answers synchronously whether a prompt
 * is needed, and the two async calls apply and enforce policy without returning a result.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

internal interface IPolicyService
{
    bool IsPopupNeeded(ManagedJob job);
    Task ApplyPoliciesAsync(ManagedJob job);
    Task EnforcePolicyAsync(ManagedJob job);
}
