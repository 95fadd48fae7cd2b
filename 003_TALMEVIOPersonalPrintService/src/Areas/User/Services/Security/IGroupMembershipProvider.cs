/*
 * Internal source of group membership as a sequence of group-name strings, with no parameter
 * choosing whose.
 */
using System.Threading.Tasks;
using System.Runtime.Versioning;
using TALMEVIO.Security;
using System.DirectoryServices;
using System.Collections.Generic;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

internal interface IGroupMembershipProvider
{
    Task<IEnumerable<string>> GetGroupMembershipAsync();
}
